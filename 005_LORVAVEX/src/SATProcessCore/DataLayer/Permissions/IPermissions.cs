using SATProcessCore.EntityObjects.Permissions;
using System.Data;

namespace SATProcessCore.DataLayer.Permissions
{
    /// <summary>
    /// Origen de los permisos: qué proyectos (empresas) puede usar cada usuario, por sus iniciales. El dato de cada
    /// proyecto sale de Projects.sys. cfgPath es la ruta del archivo de permisos (Permisos.cfg); vacío toma la
    /// carpeta del programa. Projects.sys se busca en la misma carpeta.
    /// </summary>
    public interface IPermissions
    {
        /// <summary>
        /// Proyectos del usuario; sin permisos guardados la lista queda vacía.
        /// </summary>
        ProjectPermission GetByUserInitials(string initials, string cfgPath = "");

        /// <summary>
        /// Guarda como proyectos del usuario (UserInitials) los Ids de la lista, en lugar de los que tenía.
        /// </summary>
        void Save(ProjectPermission projectPermission);

        /// <summary>
        /// Proyectos del usuario como tabla: PROJECTNAME, PROJECTID (int) y ConnectionString (la base eBook).
        /// </summary>
        DataTable GetTableProjects(string initials, string cfgPath = "");

        /// <summary>
        /// Proyecto de Projects.sys con ese Id; null si no está.
        /// </summary>
        Project GetProjectById(int id, string cfgPath = "");
    }
}
