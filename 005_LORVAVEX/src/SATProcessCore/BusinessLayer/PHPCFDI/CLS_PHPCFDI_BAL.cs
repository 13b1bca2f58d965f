using SATProcessCore.Properties;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;

namespace SATProcessCore.BusinessLayer.PHPCFDI
{
    /// <summary>
    /// Paquete PHP CFDI de la carpeta de instalación (PHPCFDI\php con el intérprete, PHPCFDI\scripts con los
    /// scripts de descarga y PHPCFDI\version.txt): lo baja del servidor de descargas (Settings.PHPCFDIUrl), lo
    /// descomprime, registra la versión de sus scripts y los actualiza cuando el servidor tiene otra.
    /// </summary>
    public class CLS_PHPCFDI_BAL
    {
        #region Atributos
        private const string PackageFolder = "PHPCFDI";
        private const string PackageFile = "PHPCFDI.zip";
        private const string ScriptsFile = "scripts.zip";
        private const string VersionFile = "version.txt";
        private const string PhpExecutable = "php.exe";

        private readonly string InstallPath;
        private readonly bool ForceDownload;
        #endregion

        #region Properties
        public string PackagePath => Path.Combine(InstallPath, PackageFolder);
        public string PhpPath => Path.Combine(PackagePath, "php", PhpExecutable);
        public string ScriptsPath => Path.Combine(PackagePath, "scripts");
        #endregion

        #region Constructor
        /// <param name="installPath">Carpeta de instalación del servicio.</param>
        /// <param name="forceDownload">Bajar el paquete aunque ya esté en la carpeta.</param>
        public CLS_PHPCFDI_BAL(string installPath, bool forceDownload)
        {
            InstallPath = installPath;
            ForceDownload = forceDownload;
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Ya están el intérprete y al menos un script.
        /// </summary>
        public bool VerifyIfPhpAndScriptsExist()
        {
            return !ForceDownload && File.Exists(PhpPath) && Directory.Exists(ScriptsPath) && Directory.EnumerateFiles(ScriptsPath).Any();
        }

        /// <summary>
        /// Baja el paquete a la carpeta de instalación; devuelve la ruta del zip.
        /// </summary>
        public string DownloadZipResource()
        {
            Directory.CreateDirectory(InstallPath);
            string zipPath = Path.Combine(InstallPath, PackageFile);
            using (var client = new WebClient())
            {
                client.DownloadFile(new Uri(new Uri(Settings.Default.PHPCFDIUrl), PackageFile), zipPath);
            }
            return zipPath;
        }

        /// <summary>
        /// Descomprime el zip en la carpeta de instalación (reemplaza los archivos que ya estén) y lo borra.
        /// </summary>
        public void DescompressZip(string zipPath)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipPath))
            {
                foreach (ZipArchiveEntry entry in archive.Entries.Where(x => !string.IsNullOrEmpty(x.Name)))
                {
                    string target = Path.Combine(InstallPath, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                }
            }
            File.Delete(zipPath);
        }

        /// <summary>
        /// Guarda en version.txt la versión de los scripts que tiene el servidor.
        /// </summary>
        public void CreateScriptsVersion()
        {
            File.WriteAllText(Path.Combine(PackagePath, VersionFile), GetServerVersion());
        }

        /// <summary>
        /// Si el servidor tiene otra versión de los scripts, baja los nuevos sobre los anteriores y guarda la versión.
        /// </summary>
        public void UpdateScripts()
        {
            string versionPath = Path.Combine(PackagePath, VersionFile);
            string serverVersion = GetServerVersion();
            if (File.Exists(versionPath) && File.ReadAllText(versionPath).Trim() == serverVersion)
                return;

            string zipPath = Path.Combine(InstallPath, ScriptsFile);
            using (var client = new WebClient())
            {
                client.DownloadFile(new Uri(new Uri(Settings.Default.PHPCFDIUrl), ScriptsFile), zipPath);
            }
            DescompressZip(zipPath);
            File.WriteAllText(versionPath, serverVersion);
        }

        /// <summary>
        /// Corre "php.exe -v": si el intérprete no arranca (en Windows le falta el paquete redistribuible de Visual
        /// C++), devuelve el aviso para el usuario; si arranca, una cadena vacía.
        /// </summary>
        public string VerifyIfPHPNeedRedistPackage()
        {
            string message = "El intérprete PHP de " + PhpPath + " no arranca; instale el paquete redistribuible de Visual C++ (x64) y vuelva a ejecutar el asistente.";
            try
            {
                var startInfo = new ProcessStartInfo(PhpPath, "-v") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true };
                using (var process = Process.Start(startInfo))
                {
                    var error = process.StandardError.ReadToEndAsync();
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return process.ExitCode == 0 && output.StartsWith("PHP") ? string.Empty : message + " " + error.Result.Trim();
                }
            }
            catch (Exception ex)
            {
                return message + " " + ex.Message;
            }
        }

        private string GetServerVersion()
        {
            using (var client = new WebClient())
            {
                return client.DownloadString(new Uri(new Uri(Settings.Default.PHPCFDIUrl), "version")).Trim();
            }
        }
        #endregion
    }
}
