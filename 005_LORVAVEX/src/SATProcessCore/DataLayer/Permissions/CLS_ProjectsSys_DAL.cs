using AZCopyStorage.ConfigBlob.Common;
using LORVAVEX.PROCNASA.DataAccess;
using SATProcessCore.EntityObjects.Permissions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SATProcessCore.DataLayer.Permissions
{
    /// <summary>
    /// Lectura de Projects.sys: elementos &lt;project&gt; con ProjectId, ProjectKey, ProjectName y el servidor, usuario,
    /// contraseña y base de Ebook, Password y Estuder; cada valor cifrado con AESHelper y el archivo completo XML
    /// plano o XML cifrado en Base64 (el formato que lee SysFunctions de SATDownloaderCore).
    /// </summary>
    public static class CLS_ProjectsSys_DAL
    {
        public const string FileName = "Projects.sys";

        /// <summary>
        /// Proyectos del archivo Projects.sys de la carpeta; el archivo debe existir.
        /// </summary>
        public static List<Project> GetProjects(string folder)
        {
            string path = Path.Combine(folder ?? string.Empty, FileName);
            if (!File.Exists(path))
            {
                throw new Exception(string.Format("No se encontró el archivo {0}", path));
            }

            string xml = File.ReadAllText(path).Trim();
            // El XML plano nunca es Base64 válido: así se distingue el archivo cifrado completo.
            if (IsBase64String(xml))
            {
                xml = AESHelper.Decrypt(xml);
            }

            return XDocument.Parse(xml).Descendants("project").Select(row => new Project
            {
                Id = Convert.ToInt32(GetValue(row, "ProjectId")),
                Key = GetValue(row, "ProjectKey"),
                Name = GetValue(row, "ProjectName"),
                EbookConnectionString = BuildConnectionString(row, "Ebook"),
                PasswordConnectionString = BuildConnectionString(row, "Password"),
                EstuderConnectionString = BuildConnectionString(row, "Estuder")
            }).ToList();
        }

        /// <summary>
        /// Valor descifrado del campo; null si no está.
        /// </summary>
        private static string GetValue(XElement row, string field)
        {
            string value = row.Element(field)?.Value.Trim();
            return string.IsNullOrEmpty(value) ? null : AESHelper.Decrypt(value);
        }

        /// <summary>
        /// Cadena de la base con ese prefijo (Ebook, Password o Estuder); null cuando falta su servidor.
        /// </summary>
        private static string BuildConnectionString(XElement row, string prefix)
        {
            string server = GetValue(row, prefix + "Server");
            if (string.IsNullOrWhiteSpace(server))
            {
                return null;
            }
            return SqlHelper.BuildSQLConnectionString(server, GetValue(row, prefix + "User") ?? string.Empty, GetValue(row, prefix + "Password") ?? string.Empty, GetValue(row, prefix + "Database") ?? string.Empty);
        }

        private static bool IsBase64String(string str)
        {
            try
            {
                Convert.FromBase64String(str);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
