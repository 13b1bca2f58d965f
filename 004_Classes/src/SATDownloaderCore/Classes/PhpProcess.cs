/*
 * Turns a DownloadInfo and two appSettings into a command line for the PHP downloader, starts the
 * interpreter as a child process with redirected streams and returns everything it printed. The
 * window stays hidden unless showWindow is true. GetParameters runs while the start info is built,
 * so a missing phpScript throws before any process starts.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using SATDownloaderCore.Entities;

namespace SATDownloaderCore.Classes
{
    /// <summary>
    /// Corre el descargador PHP del portal del SAT y devuelve lo que imprimió. El intérprete y el script
    /// salen de appSettings: phpPath (por omisión "php") y phpScript (relativo a la carpeta del anfitrión).
    /// </summary>
    public static class PhpProcess
    {
        /// <summary>
        /// With the invariant culture this gives, for example, 2024-01-31T23:59:59; the quoted T is
        /// a literal.
        /// </summary>
        private const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss";

        public static string RunProcess(DownloadInfo downloadInfo, bool showWindow, bool canceled)
        {
            var startInfo = new ProcessStartInfo
            {
                FileName = ConfigurationManager.AppSettings["phpPath"] ?? "php",
                Arguments = GetParameters(downloadInfo, canceled),
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = !showWindow
            };
            using (var process = Process.Start(startInfo))
            {
                // Standard error is drained asynchronously while standard output is read to the
                // end, so a child that fills the error pipe cannot block both sides.
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Standard output comes first, then the error text, with no separator.
                return output + error.Result;
            }
        }

        /// <summary>
        /// Ejemplo: "script.php" --fiel="C:\Temp" --desde=2024-01-01T00:00:00 --hasta=2024-01-31T23:59:59
        /// --emitidos --recibidos --salida="C:\Importacion xml"
        /// </summary>
        private static string GetParameters(DownloadInfo downloadInfo, bool canceled)
        {
            var script = ConfigurationManager.AppSettings["phpScript"];
            if (string.IsNullOrEmpty(script))
                throw new Exception("No está configurado el script de descarga (phpScript)");
            // An absolute phpScript is kept as is; a relative one is resolved against the host's
            // base folder.
            script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, script);
            // Each optional flag appears only when set, and --fiel is left out when CerFolder is
            // null or empty.
            return $"\"{script}\"" +
                (string.IsNullOrEmpty(downloadInfo.CerFolder) ? "" : $" --fiel=\"{downloadInfo.CerFolder}\"") +
                " --desde=" + downloadInfo.StartDate.ToString(DateFormat, CultureInfo.InvariantCulture) +
                " --hasta=" + downloadInfo.EndDate.ToString(DateFormat, CultureInfo.InvariantCulture) +
                (downloadInfo.Emited ? " --emitidos" : "") +
                (downloadInfo.Received ? " --recibidos" : "") +
                (canceled ? " --cancelados" : "") +
                $" --salida=\"{downloadInfo.OutputFolder}\"";
        }
    }
}
