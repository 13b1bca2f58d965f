using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using SATDownloaderCore.Classes;
using Encryption = Global.Encryption;
using G = SATDownloaderCore.Classes.Global;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SATDownloaderCore.Tests
{
    /// <summary>
    /// Carpetas de trabajo y archivos .sys de las pruebas. Las bases viven en el sustituto de SQL Server
    /// (127.0.0.1,14330); cada prueba usa nombres de base nuevos.
    /// </summary>
    internal static class Entorno
    {
        public const string Servidor = "127.0.0.1,14330";

        public static string Raiz
        {
            get
            {
                var dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Enterprise.sln")))
                    dir = Path.GetDirectoryName(dir.TrimEnd('/', '\\'));
                return dir;
            }
        }

        public static string FielEjemplo => Path.Combine(Raiz, "stubs", "php-downloader", "ejemplo", "fiel");

        public static string NuevaCarpeta()
        {
            var dir = Path.Combine(Environment.GetEnvironmentVariable("TEST_DATA_DIR") ?? Path.GetTempPath(), "SATDownloaderCore", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Crea una base de empresa y una de contraseñas nuevas con el esquema de 004_Classes/sql y deja sus
        /// conexiones en Global (proyecto 7).
        /// </summary>
        public static (string ebook, string password) Bases()
        {
            var id = Guid.NewGuid().ToString("N").Substring(0, 12);
            var bases = ("EBOOK_" + id, "PASS_" + id);
            G.EbookConnectionString = SysFunctions.GenerateConnectionString(Servidor, "sa", "sa", bases.Item1);
            G.PasswordConnectionString = SysFunctions.GenerateConnectionString(Servidor, "sa", "sa", bases.Item2);
            G.ProjectId = 7;
            Ejecutar(G.EbookConnectionString, File.ReadAllText(Path.Combine(Raiz, "004_Classes", "sql", "ebook.sql")));
            Ejecutar(G.PasswordConnectionString, File.ReadAllText(Path.Combine(Raiz, "004_Classes", "sql", "password.sql")));
            return bases;
        }

        /// <summary>Ejecuta SQL con parámetros @p0, @p1, ...</summary>
        public static void Ejecutar(string conexion, string sql, params object[] valores)
        {
            using (var connection = new SqlConnection(conexion))
            using (var command = new SqlCommand(sql, connection))
            {
                for (var i = 0; i < valores.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, valores[i]);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>Escribe Lorvavex.sys: valores cifrados y, si se pide, el archivo entero cifrado.</summary>
        public static void LorvavexSys(string carpeta, bool cifrado, string dbSystem, string dbPassword, int proyecto = 7)
        {
            var valores = new[] {
                ("Server", Servidor), ("Username", "sa"), ("Password", "sa"), ("DbSystem", dbSystem),
                ("ServerPassword", Servidor), ("UsernamePassword", "sa"), ("PasswordPassword", "sa"), ("DbPassword", dbPassword),
                ("ProjectCode", proyecto.ToString()), ("ProjectName", "Proyecto " + proyecto) };
            var xml = new XElement("configuration", valores.Select(v => new XElement("add",
                new XAttribute("key", v.Item1), new XAttribute("value", Encryption.Encrypt(v.Item2))))).ToString();
            File.WriteAllText(Path.Combine(carpeta, "Lorvavex.sys"), cifrado ? AZCopyStorage.ConfigBlob.Common.AESHelper.Encrypt(xml) : xml);
        }
    }
}
