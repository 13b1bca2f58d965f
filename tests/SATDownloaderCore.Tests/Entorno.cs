using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using Encryption = Global.Encryption;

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
