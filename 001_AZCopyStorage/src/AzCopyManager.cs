using AZCopyStorage.Classes;
using AZCopyStorage.Entities;
using AZCopyStorage.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace AZCopyStorage {
    /// <summary>
    /// Runs the copy tool as a child process. The last output and last log result are shared
    /// fields, so parallel calls overwrite each other.
    /// </summary>
    public class AzCopyManager : IAzCopyManager {
        private readonly string _azCopyPath;
        private string _baseDirectory;
        private readonly FileUploadLogger _uploadLogger;
        private LogResult LogResult;
        private string _lastOutput;
        public AzCopyManager(string azCopyPath) {
            // The tool path is checked once; a file removed later fails only when a copy runs.
            if (!File.Exists(azCopyPath)) {
                throw new FileNotFoundException("AZCopyStorage no está instalado o no se encuentra en la ruta especificada.");
            }

            _azCopyPath = azCopyPath;
            _uploadLogger = new FileUploadLogger();
            CreateDirectoryLog();
        }

        /// <summary>
        /// Método para subir un archivo BLOB a Azure Storage.
        /// </summary>
        /// <param name="sourceFilePath">Ruta al archivo a subir</param>
        /// <param name="destinationUrl">DestinationUrl</param>
        /// <param name="sasToken">Token SAS</param>
        public async Task<bool> UploadFileAsync(string sourceFilePath, string destinationUrl, string sasToken) {
            try {
                _uploadLogger.StartUpload(sourceFilePath);
                // --overwrite=ifSourceNewer skips a destination that is newer, and the tool then
                // still exits 0.
                string arguments = $"copy \"{EscapeArgument(sourceFilePath)}\" \"{EscapeArgument(destinationUrl)}?{EscapeArgument(sasToken)}\" --overwrite=ifSourceNewer";
                var result = await ExecuteAzCopyAsync(arguments);
                if (result) {
                    _uploadLogger.CompleteUpload(sourceFilePath);
                } else {
                    _uploadLogger.FailUpload(sourceFilePath, "Error al subir el archivo.");
                }

                return result;

            } catch (Exception ex) {
                _uploadLogger.FailUpload(sourceFilePath, ex.Message);
                return false;
            }

        }

        /// <summary>
        /// Método para subir un directorio BLOB a Azure Storage.
        /// </summary>
        /// <param name="sourceDirectoryPath">Ruta del directorio a subir</param>
        /// <param name="destinationUrl">DestinationUrl</param>
        /// <param name="sasToken">Token SAS</param>
        public async Task<bool> UploadDirectoryAsync(string sourceDirectoryPath, string destinationUrl, string sasToken) {
            try {
                _uploadLogger.StartUpload(sourceDirectoryPath); // Registrar el inicio de la subida
                if (!Directory.Exists(sourceDirectoryPath)) {
                    throw new FileNotFoundException("La carpeta no existe.");
                }

                // The trailing \* copies the folder's contents, not the folder itself, into the
                // destination.
                string arguments = $"copy \"{EscapeArgument(sourceDirectoryPath)}\\*\" \"{EscapeArgument(destinationUrl)}?{EscapeArgument(sasToken)}\" --recursive --overwrite=ifSourceNewer";
                var result = await ExecuteAzCopyAsync(arguments);
                if (result) {
                    _uploadLogger.CompleteUpload(sourceDirectoryPath);
                } else {
                    _uploadLogger.FailUpload(sourceDirectoryPath, "Error al subir el archivo.");
                }

                return result;

            } catch (Exception ex) {
                _uploadLogger.FailUpload(sourceDirectoryPath, ex.Message);
                return false;
            }

        }

        /// <summary>
        /// Método para subir múltiples archivos en paralelo.
        /// </summary>
        /// <param name="sourceFilePaths">Array de rutas a los archivos a subir</param>
        /// <param name="destinationUrl">DestinationUrl</param>
        /// <param name="sasToken">Token SAS</param>
        public async Task<bool> UploadMultipleFilesAsync(string[] sourceFilePaths, string destinationUrl, string sasToken) {
            try {
                var tasks = new List<Task<bool>>();

                // All uploads start at once with no limit on how many tool processes run together.
                foreach (var filePath in sourceFilePaths) {
                    tasks.Add(UploadFileAsync(filePath, destinationUrl, sasToken));
                }

                bool[] results = await Task.WhenAll(tasks);

                // True only when every file succeeded; an empty array gives true.
                return results.All(result => result);

            } catch (Exception ex) {
                Console.WriteLine($"Error al subir archivos: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Método para descargar un archivo desde Azure Storage.
        /// </summary>
        /// <param name="sourceUrl">sourceUrl</param>
        /// <param name="destinationFilePath">Ruta local de destino</param>
        /// <param name="sasToken">Token SAS</param>
        public async Task<bool> DownloadFileAsync(string sourceUrl, string destinationFilePath, string sasToken) {
            try {
                string arguments = $"copy \"{EscapeArgument(sourceUrl)}?{EscapeArgument(sasToken)}\" \"{EscapeArgument(destinationFilePath)}\" --overwrite=ifSourceNewer";
                return await ExecuteAzCopyAsync(arguments);
            } catch (Exception ex) {
                Console.WriteLine($"Error al descargar archivo: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Método para listar blobs en un contenedor.
        /// </summary>
        /// <param name="containerUrl">containerUrl</param>
        /// <param name="sasToken">Token SAS</param>
        public async Task<List<string>> ListBlobsAsync(string containerUrl, string sasToken) {
            string outputFile = null;
            try {
                // The output is written to a temp file just to split it into lines; each line of
                // tool output becomes one entry.
                outputFile = Path.GetTempFileName();
                string arguments = $"list \"{EscapeArgument(containerUrl)}?{EscapeArgument(sasToken)}\"";

                if (!await ExecuteAzCopyAsync(arguments)) {
                    throw new Exception("Error al listar blobs.");
                }

                File.WriteAllText(outputFile, _lastOutput ?? string.Empty);

                List<string> blobs = new List<string>();
                foreach (var line in File.ReadLines(outputFile)) {
                    blobs.Add(line);
                }

                return blobs;
            } catch (Exception ex) {
                Console.WriteLine($"Error al listar blobs: {ex.Message}");
                // Any failure returns an empty list, the same as a container with no blobs.
                return new List<string>();
            } finally {
                if (outputFile != null) {
                    File.Delete(outputFile);
                }
            }
        }

        /// <summary>
        /// Método para ejecutar AzCopy.
        /// </summary>
        /// <param name="arguments">argumentos</param>
        private async Task<bool> ExecuteAzCopyAsync(string arguments) {
            // Output and error are redirected so they can be logged and the last output kept.
            var processInfo = new ProcessStartInfo {
                FileName = _azCopyPath,
                Arguments = arguments,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8
            };

            var process = new Process { StartInfo = processInfo };

            try {
                // Iniciar el proceso
                process.Start();

                // Leer la salida y los errores a la vez, antes de esperar a que se cierre el proceso
                Task<string> outputTask = process.StandardOutput.ReadToEndAsync();
                Task<string> errorTask = process.StandardError.ReadToEndAsync();
                string output = await outputTask;
                string errorOutput = await errorTask;
                _lastOutput = output;

                // Asegurarnos de que estamos escuchando la salida correctamente
                await Task.Run(() => process.WaitForExit());                               

                // Crear log del resultado
                string logFile = CreateFileLog(output, errorOutput);
                LogProcessor logProcessor = new LogProcessor();
                // The log is parsed before the exit code is checked, so a failed run also updates
                // the last result.
                LogResult = logProcessor.ParseLog(logFile);

                // Verificar el código de salida
                if (process.ExitCode != 0) {                    
                    throw new FileNotFoundException($"AZCopyStorage Error Output: {errorOutput}");
                }

                return true;

            } catch (Exception ex) {
                // Every failure, including a non-zero exit, is rethrown as FileNotFoundException.
                throw new FileNotFoundException($"Error al ejecutar AZCopyStorage: {ex.Message}");
            } finally {
                process.Dispose();
            }
        }

        /// <summary>
        /// Escapa las comillas dobles de un valor usado como argumento de AzCopy.
        /// </summary>
        /// <param name="value">valor</param>
        private static string EscapeArgument(string value) {
            // Las diagonales inversas antes de una comilla o del final se duplican, para que no
            // escapen la comilla que cierra el argumento.
            return value == null ? null : Regex.Replace(Regex.Replace(value, @"(\\*)""", "$1$1\\\""), @"(\\+)$", "$1$1");
        }

        /// <summary>
        /// Método para obtener el log de las subidas.
        /// </summary>
        public List<FileUploadLog> GetUploadLogs() {
            return _uploadLogger.GetLogs();
        }

        /// <summary>
        /// Método para obtener el resultado del log.
        /// </summary>
        public LogResult GetLogResult() {
            return LogResult;
        }

        /// <summary>
        /// Método para generar fichero log.
        /// </summary>
        /// <param name="Output">Output</param>
        /// <param name="ErrorOutput">ErrorOutput</param>
        /// <returns>Ruta del fichero log</returns>
        public string CreateFileLog(string Output, string ErrorOutput) {
            CreateDirectoryLog();
            // The timestamp orders the logs and the Guid keeps apart runs in the same millisecond.
            string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss_fff");
            string logstamp = $"logs_{timestamp}_{Guid.NewGuid():N}.log";
            string logFileName = Path.Combine(_baseDirectory, logstamp);
            using (StreamWriter writer = new StreamWriter(logFileName, append: true)) {
                writer.WriteLine(Output);
                writer.WriteLine(ErrorOutput);
            }

            return logFileName;
        }

        private void CreateDirectoryLog() {
            // Logs go under the application base folder, which must be writable.
            _baseDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AZCopyStorage-logs");
            if (!Directory.Exists(_baseDirectory)) {
                Directory.CreateDirectory(_baseDirectory);
            }
        }
    }
}
