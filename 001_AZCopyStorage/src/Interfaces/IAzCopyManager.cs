using System.Collections.Generic;
using System.Threading.Tasks;
using AZCopyStorage.Entities;

namespace AZCopyStorage.Interfaces
{
    /// <summary>
    /// Contract for file transfers to and from Blob Storage. Each call takes its own SAS token
    /// instead of holding one.
    /// </summary>
    public interface IAzCopyManager
    {
        /// <summary>
        /// Sube un archivo a Azure Blob Storage.
        /// </summary>
        /// <param name="sourceFilePath">Ruta del archivo local.</param>
        /// <param name="destinationUrl">URL del Blob de destino.</param>
        /// <param name="sasToken">Token SAS para el acceso.</param>
        /// <returns>True si la operación es exitosa; de lo contrario, False.</returns>
        Task<bool> UploadFileAsync(string sourceFilePath, string destinationUrl, string sasToken);

        /// <summary>
        /// Sube un directorio completo a Azure Blob Storage.
        /// </summary>
        /// <param name="sourceDirectoryPath">Ruta del directorio local.</param>
        /// <param name="destinationUrl">URL del contenedor de destino.</param>
        /// <param name="sasToken">Token SAS para el acceso.</param>
        /// <returns>True si la operación es exitosa; de lo contrario, False.</returns>
        Task<bool> UploadDirectoryAsync(string sourceDirectoryPath, string destinationUrl, string sasToken);

        /// <summary>
        /// Sube múltiples archivos a Azure Blob Storage.
        /// </summary>
        /// <param name="sourceFilePaths">Array de rutas de archivos locales.</param>
        /// <param name="destinationUrl">URL del contenedor de destino.</param>
        /// <param name="sasToken">Token SAS para el acceso.</param>
        /// <returns>True si la operación es exitosa; de lo contrario, False.</returns>
        Task<bool> UploadMultipleFilesAsync(string[] sourceFilePaths, string destinationUrl, string sasToken);

        /// <summary>
        /// Descarga un archivo desde Azure Blob Storage.
        /// </summary>
        /// <param name="sourceUrl">URL del Blob de origen.</param>
        /// <param name="destinationFilePath">Ruta local de destino.</param>
        /// <param name="sasToken">Token SAS para el acceso.</param>
        /// <returns>True si la operación es exitosa; de lo contrario, False.</returns>
        Task<bool> DownloadFileAsync(string sourceUrl, string destinationFilePath, string sasToken);

        /// <summary>
        /// Lista los Blobs dentro de un contenedor.
        /// </summary>
        /// <param name="containerUrl">URL del contenedor.</param>
        /// <param name="sasToken">Token SAS para el acceso.</param>
        /// <returns>Lista de nombres de Blobs.</returns>
        Task<List<string>> ListBlobsAsync(string containerUrl, string sasToken);

        /// <summary>
        /// Obtiene la consulta de logs de subida.
        /// </summary>
        /// <returns>Lista de archivos cargados.</returns>
        List<FileUploadLog> GetUploadLogs();
    }
}
