using SATProcessCore.EntityObjects.Permissions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SATProcessCore.BusinessLayer.Permissions
{
    /// <summary>
    /// Permisos en el archivo Permisos.cfg: &lt;Permisos&gt;&lt;Usuario Iniciales="…"&gt;&lt;Proyecto Id="…"/&gt;…
    /// </summary>
    public class CLS_ProjectPermissionFile_BAL : CLS_ProjectPermissionBase_BAL
    {
        /// <summary>
        /// Sin archivo el usuario no tiene proyectos.
        /// </summary>
        protected override IEnumerable<int> GetProjectIds(string initials, string cfgPath)
        {
            if (!File.Exists(cfgPath))
            {
                return Enumerable.Empty<int>();
            }
            return GetUser(XDocument.Load(cfgPath), initials)?.Elements("Proyecto").Select(x => (int)x.Attribute("Id")).ToList() ?? new List<int>();
        }

        /// <summary>
        /// Escribe los proyectos del usuario en el Permisos.cfg de la carpeta del programa, en lugar de los que tenía.
        /// </summary>
        public override void Save(ProjectPermission projectPermission)
        {
            try
            {
                string path = GetPermissionsPath("");
                XDocument document = File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("Permisos"));
                GetUser(document, projectPermission.UserInitials)?.Remove();
                document.Root.Add(new XElement("Usuario", new XAttribute("Iniciales", projectPermission.UserInitials),
                    (projectPermission.Projects ?? new List<Project>()).Select(x => new XElement("Proyecto", new XAttribute("Id", x.Id)))));
                document.Save(path);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Save: {0}", ex.Message));
            }
        }

        private static XElement GetUser(XDocument document, string initials)
        {
            return document.Root.Elements("Usuario").FirstOrDefault(x => (string)x.Attribute("Iniciales") == initials);
        }
    }
}
