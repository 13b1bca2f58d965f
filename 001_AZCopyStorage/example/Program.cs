// Ejemplo de AZCopyStorage: con un contenedor y un archivo o carpeta local obtiene el token SAS, sube,
// lista y descarga los blobs, e imprime el log de subidas y el resumen del trabajo.
// Uso: mono AZCopyStorage.Example.exe CONTENEDOR ARCHIVO|CARPETA RUTA_AZCOPY [CADENA_CONEXION]
// Sin CADENA_CONEXION usa "ConexionBlob" de AZCopyStorage.Example.exe.config (Azurite en 127.0.0.1).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using Azure.Storage.Blobs;
using AZCopyStorage.Entities;

namespace AZCopyStorage.Example
{
    internal static class Program
    {
        private static async Task<int> Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("uso: AZCopyStorage.Example.exe CONTENEDOR ARCHIVO|CARPETA RUTA_AZCOPY [CADENA_CONEXION]");
                return 2;
            }
            string contenedor = args[0], origen = args[1], rutaAzCopy = Path.GetFullPath(args[2]);
            string conexion = args.Length > 3 ? args[3] : ConfigurationManager.AppSettings["ConexionBlob"];

            // Parte del llamador: GenerateSasToken exige que el contenedor ya exista.
            var cliente = new BlobServiceClient(conexion).GetBlobContainerClient(contenedor);
            cliente.CreateIfNotExists();
            string urlContenedor = cliente.Uri.ToString();
            string sas = BlobSasTokenGenerator.GenerateSasToken(new BlobConfig { Connection = conexion, ContainerName = contenedor });
            Console.WriteLine("Token SAS: " + sas);

            var manager = new AzCopyManager(rutaAzCopy);
            bool subido = Directory.Exists(origen)
                ? await manager.UploadDirectoryAsync(origen, urlContenedor, sas)
                : await manager.UploadFileAsync(origen, urlContenedor, sas);
            Console.WriteLine($"Subida de {origen}: {(subido ? "correcta" : "fallida")}\n{manager.GetLogResult()}\n");

            List<string> blobs = await manager.ListBlobsAsync(urlContenedor, sas);
            Console.WriteLine($"Blobs en {contenedor}: {blobs.Count}");
            string descargas = Path.Combine(Path.GetTempPath(), "AZCopyStorage-descargas", contenedor);
            foreach (string blob in blobs)
            {
                string destino = Path.Combine(descargas, blob);
                bool bajado = await manager.DownloadFileAsync(urlContenedor + "/" + blob, destino, sas);
                Console.WriteLine($"  {blob} -> {destino}: {(bajado ? new FileInfo(destino).Length + " bytes, " + manager.GetLogResult().FinalJobStatus : "fallida")}");
            }

            Console.WriteLine("\nLog de subidas:");
            foreach (var log in manager.GetUploadLogs())
            {
                Console.WriteLine($"  {log.FileName}: {log.Status} {log.StartDate:HH:mm:ss} - {log.EndDate:HH:mm:ss} {log.ErrorMessage}");
            }
            return subido ? 0 : 1;
        }
    }
}
