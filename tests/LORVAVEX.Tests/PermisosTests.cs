/*
 * Tests the permission factory with its two sources: Permisos.cfg files and a corporate database,
 * with project data taken from Projects.sys in both cases. EscribirProjectsSys writes Projects.sys
 * with every value encrypted and, if asked, encrypts the whole text again; it is internal static
 * so other test classes can use it. Settings.Default.SourcePermissionsData chooses the source, and
 * Dispose puts it back to 0 and deletes the files written in the base directory.
 */
using AZCopyStorage.ConfigBlob.Common;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.DataAccess;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.DataLayer.Permissions;
using SATProcessCore.EntityObjects.Permissions;
using SATProcessCore.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace LORVAVEX.Tests
{
    /// <summary>
    /// Los dos orígenes de permisos por la fábrica: Permisos.cfg y la base de Minetra Corp (sustituto de SQL Server en
    /// 127.0.0.1,14330); el dato de cada proyecto sale de Projects.sys.
    /// </summary>
    public class PermisosTests : IDisposable
    {
        private const string Servidor = "127.0.0.1,14330";
        private static readonly string Programa = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Projects.sys con los proyectos 1 (Norte) y 2 (Sur), bases eBook&lt;Nombre&gt;&lt;sufijo&gt;; cada valor cifrado y, si se
        /// pide, el archivo completo.
        /// </summary>
        internal static void EscribirProjectsSys(string carpeta, bool cifrado, string sufijo = "")
        {
            XElement raiz = new XElement("projects");
            // Two fixed projects: 1 Norte and 2 Sur.
            foreach (var p in new[] { new { Id = 1, Nombre = "Norte" }, new { Id = 2, Nombre = "Sur" } })
            {
                XElement fila = new XElement("project");
                // EbookDatabase is "eBook" + name + sufijo, for example eBookSur, and
                // PasswordDatabase is "Pass" + name.
                foreach (var campo in new Dictionary<string, string> { { "ProjectId", p.Id.ToString() }, { "ProjectKey", "K" + p.Id }, { "ProjectName", p.Nombre },
                    { "EbookServer", Servidor }, { "EbookUser", "sa" }, { "EbookPassword", "sa" }, { "EbookDatabase", "eBook" + p.Nombre + sufijo },
                    { "PasswordServer", Servidor }, { "PasswordUser", "sa" }, { "PasswordPassword", "sa" }, { "PasswordDatabase", "Pass" + p.Nombre } })
                {
                    fila.Add(new XElement(campo.Key, AESHelper.Encrypt(campo.Value)));
                }
                raiz.Add(fila);
            }
            // With cifrado the encrypted-value XML is encrypted again as a whole; without it the
            // XML is plain and only its values are encrypted. The tests use both forms.
            File.WriteAllText(Path.Combine(carpeta, "Projects.sys"), cifrado ? AESHelper.Encrypt(raiz.ToString()) : raiz.ToString());
        }

        public void Dispose()
        {
            File.Delete(Path.Combine(Programa, "Permisos.cfg"));
            File.Delete(Path.Combine(Programa, "Projects.sys"));
            // The source setting is process-wide, so it goes back to the file source for the next
            // test.
            Settings.Default.SourcePermissionsData = 0;
        }

        private static ProjectPermission Permiso(string iniciales, params int[] ids)
        {
            // Each Project carries only its Id; the rest comes from Projects.sys when it is read.
            return new ProjectPermission { UserInitials = iniciales, Projects = ids.Select(x => new Project { Id = x }).ToList() };
        }

        [Fact]
        public void Archivo_GuardaYDaLosProyectosDelUsuarioEnLaCarpetaDelPrograma()
        {
            // The fully encrypted form of Projects.sys.
            EscribirProjectsSys(Programa, true);
            Settings.Default.SourcePermissionsData = 0;
            IPermissions permisos = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance();
            Assert.IsType<CLS_ProjectPermissionFile_BAL>(permisos);
            // Sin Permisos.cfg nadie tiene proyectos.
            Assert.Empty(permisos.GetByUserInitials("JPR", "").Projects);

            // Saving JPR a second time replaces its list, so JPR ends with project 2 only, while
            // ANA keeps 1 and 2.
            permisos.Save(Permiso("JPR", 1, 9));
            permisos.Save(Permiso("ANA", 1, 2));
            permisos.Save(Permiso("JPR", 2));

            // Key, name and both connection strings are filled from Projects.sys;
            // EstuderConnectionString stays null.
            Project sur = Assert.Single(permisos.GetByUserInitials("JPR").Projects);
            Assert.Equal(new object[] { 2, "K2", "Sur" }, new object[] { sur.Id, sur.Key, sur.Name });
            Assert.Equal(SqlHelper.BuildSQLConnectionString(Servidor, "sa", "sa", "eBookSur"), sur.EbookConnectionString);
            Assert.Equal(SqlHelper.BuildSQLConnectionString(Servidor, "sa", "sa", "PassSur"), sur.PasswordConnectionString);
            Assert.Null(sur.EstuderConnectionString);
            // El proyecto 9 no está en Projects.sys y se deja fuera.
            DataTable tabla = permisos.GetTableProjects("ANA", "");
            // ANA's two projects come back with PROJECTID typed as int and a ConnectionString
            // column built from the eBook fields.
            Assert.Equal(new[] { "Norte", "Sur" }, tabla.Rows.Cast<DataRow>().Select(x => (string)x["PROJECTNAME"]));
            Assert.Equal(typeof(int), tabla.Columns["PROJECTID"].DataType);
            Assert.Equal(SqlHelper.BuildSQLConnectionString(Servidor, "sa", "sa", "eBookNorte"), tabla.Rows[0]["ConnectionString"]);
            Assert.Equal("Norte", permisos.GetProjectById(1).Name);
            // Id 9 is not in Projects.sys, so the lookup returns null.
            Assert.Null(permisos.GetProjectById(9, ""));
        }

        [Fact]
        public void Archivo_OtraRutaYSinProjectsSys()
        {
            // Unique temp folder, so the path given to the calls decides where the files are read.
            string carpeta = Path.Combine(Path.GetTempPath(), "perm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(carpeta);
            File.WriteAllText(Path.Combine(carpeta, "Permisos.cfg"), "<Permisos><Usuario Iniciales=\"JPR\"><Proyecto Id=\"1\"/></Usuario></Permisos>");
            IPermissions permisos = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance(CLS_ProjectPermissionFactory_BAL.eSourceData.ConfigFile);

            // Projects.sys is looked for next to the given Permisos.cfg; while it is missing, the
            // error names that file.
            Exception error = Assert.ThrowsAny<Exception>(() => permisos.GetByUserInitials("JPR", Path.Combine(carpeta, "Permisos.cfg")));
            Assert.Contains("Projects.sys", error.Message);

            // Plain Projects.sys with encrypted values is enough to make the same call succeed.
            EscribirProjectsSys(carpeta, false);
            Assert.Equal("Norte", Assert.Single(permisos.GetByUserInitials("JPR", Path.Combine(carpeta, "Permisos.cfg")).Projects).Name);
        }

        [Fact]
        public void MinetraCorp_GuardaYDaLosProyectosDesdeLaBaseCorporativa()
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "corp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(carpeta);
            string baseCorp = "Corp_" + Guid.NewGuid().ToString("N");
            // Flat list grouped by index/2: the first item of a pair is the key and the last is
            // its encrypted value, so indices 0 and 1 give key Server with Encrypt of the server.
            string xml = "<configuration>" + string.Concat(new[] { "Server", Servidor, "Username", "sa", "Password", "sa", "DbSystem", baseCorp }
                .Select((v, i) => new { v, i }).GroupBy(x => x.i / 2).Select(g => string.Format("<add key=\"{0}\" value=\"{1}\"/>", g.First().v, AESHelper.Encrypt(g.Last().v)))) + "</configuration>";
            File.WriteAllText(Path.Combine(carpeta, "MinetraCorp.sys"), xml);
            // Corporate configuration read from the temp folder where its .sys file was just
            // written.
            GLOBAL.CONFIG_CORP = new CLS_Config99("MinetraCorp", carpeta);
            EscribirProjectsSys(carpeta, false);
            // Creates the dbProyectosUsuario table in the corporate database.
            SqlHelper.ExecuteNonQuery(File.ReadAllText(Path.Combine(Programa, "sql", "dbProyectosUsuario.sql")), SqlHelper.BuildSQLConnectionString(Servidor, "sa", "sa", baseCorp));
            // 1 selects the corporate source; Dispose resets it to 0.
            Settings.Default.SourcePermissionsData = 1;
            IPermissions permisos = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance();
            Assert.IsType<CLS_ProjectPermissionCorp_BAL>(permisos);

            permisos.Save(Permiso("JPR", 1, 2));
            permisos.Save(Permiso("ANA", 1));
            // As with the file source, the second save for JPR leaves only project 2.
            permisos.Save(Permiso("JPR", 2));

            string cfg = Path.Combine(carpeta, "Permisos.cfg");
            Assert.Equal("Sur", Assert.Single(permisos.GetByUserInitials("JPR", cfg).Projects).Name);
            Assert.Equal(new[] { 1 }, permisos.GetTableProjects("ANA", cfg).Rows.Cast<DataRow>().Select(x => (int)x["PROJECTID"]));
            Assert.Empty(permisos.GetByUserInitials("OTRO", cfg).Projects);
            // The corporate source never writes a Permisos.cfg at the given path.
            Assert.False(File.Exists(cfg));
        }
    }
}
