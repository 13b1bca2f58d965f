using SATProcessCore.DataLayer.Permissions;
using SATProcessCore.EntityObjects.Permissions;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace SATProcessCore.BusinessLayer.Permissions
{
    /// <summary>
    /// Parte común de los orígenes de permisos: el origen da los Ids de proyecto del usuario y el dato de cada
    /// proyecto sale de Projects.sys, en la carpeta del archivo de permisos (la del programa si no se da).
    /// </summary>
    public abstract class CLS_ProjectPermissionBase_BAL : IPermissions
    {
        public const string PermissionsFileName = "Permisos.cfg";

        #region Origen
        /// <summary>
        /// Ids de los proyectos que el usuario puede usar.
        /// </summary>
        protected abstract IEnumerable<int> GetProjectIds(string initials, string cfgPath);

        public abstract void Save(ProjectPermission projectPermission);
        #endregion

        #region Funciones
        public ProjectPermission GetByUserInitials(string initials, string cfgPath = "")
        {
            try
            {
                List<int> ids = GetProjectIds(initials, GetPermissionsPath(cfgPath)).ToList();
                return new ProjectPermission
                {
                    UserInitials = initials,
                    // Un Id que ya no está en Projects.sys se deja fuera.
                    Projects = GetProjects(cfgPath).Where(x => ids.Contains(x.Id)).ToList()
                };
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("GetByUserInitials: {0}", ex.Message));
            }
        }

        public DataTable GetTableProjects(string initials, string cfgPath = "")
        {
            DataTable table = new DataTable("Projects");
            table.Columns.Add("PROJECTNAME", typeof(string));
            table.Columns.Add("PROJECTID", typeof(int));
            table.Columns.Add("ConnectionString", typeof(string));
            foreach (Project project in GetByUserInitials(initials, cfgPath).Projects)
            {
                table.Rows.Add(project.Name, project.Id, project.EbookConnectionString);
            }
            return table;
        }

        public Project GetProjectById(int id, string cfgPath = "")
        {
            return GetProjects(cfgPath).FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Ruta completa del archivo de permisos: la dada o Permisos.cfg en la carpeta del programa.
        /// </summary>
        protected static string GetPermissionsPath(string cfgPath)
        {
            return string.IsNullOrWhiteSpace(cfgPath) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PermissionsFileName) : Path.GetFullPath(cfgPath);
        }

        private static List<Project> GetProjects(string cfgPath)
        {
            return CLS_ProjectsSys_DAL.GetProjects(Path.GetDirectoryName(GetPermissionsPath(cfgPath)));
        }
        #endregion
    }
}
