using Azure.Storage;
using Azure.Storage.Blobs;
using Azure.Storage.Sas;
using AZCopyStorage.Entities;
using System;

namespace AZCopyStorage
{
    /// <summary>
    /// Builds a one-hour SAS from an account key connection string after checking the container
    /// exists.
    /// </summary>
    public class BlobSasTokenGenerator
    {
        // Método para generar un SAS Token en Azure Blob Storage
        public static string GenerateSasToken(BlobConfig config)
        {
            if (string.IsNullOrWhiteSpace(config.Connection))      
            {
                throw new ArgumentException("La conexión no puede estar vacía.",nameof(config.Connection));                              
            }

            if (string.IsNullOrWhiteSpace(config.ContainerName))
            {
                throw new ArgumentException("El nombre del contenedor no puede estar vacío.", nameof(config.ContainerName));

            }

            // Crear cliente para interactuar con el Blob Storage
            var blobServiceClient = new BlobServiceClient(config.Connection);
            // Exists makes a network call, so a token request fails early on a missing container
            // or bad credentials.
            var blobContainerClient = blobServiceClient.GetBlobContainerClient(config.ContainerName);
                                                                                   
            // Verificar si el contenedor existe
            var containerExists = blobContainerClient.Exists();
            if (!containerExists)
            {
                throw new InvalidOperationException($"El contenedor {config.ContainerName} no existe.");
            }

            // Obtener las credenciales de la cuenta desde la cadena de conexión
            var credential = GetStorageSharedKeyCredentialFromConnectionString(config.Connection);

            return GetTokenSAS(config, credential);
        }

        private static StorageSharedKeyCredential GetStorageSharedKeyCredentialFromConnectionString(string connectionString) {
            // Splitting on ';' keeps the "==" padding inside the key because only the prefix is
            // removed.
            var parts = connectionString.Split(';');
            string accountName = string.Empty;
            string accountKey = string.Empty;

            foreach (var part in parts) {
                if (part.StartsWith("AccountName=")) {
                    accountName = part.Substring("AccountName=".Length);
                } else if (part.StartsWith("AccountKey=")) {
                    accountKey = part.Substring("AccountKey=".Length);
                }
            }

            // Connection strings with only a SAS or a managed identity lack AccountKey and are
            // rejected here.
            if (string.IsNullOrEmpty(accountName) || string.IsNullOrEmpty(accountKey)) {
                throw new InvalidOperationException("La cadena de conexión no contiene AccountName o AccountKey.");
            }

            return new StorageSharedKeyCredential(accountName, accountKey);
        }

        private static string GetTokenSAS(BlobConfig config, StorageSharedKeyCredential storageSharedKeyCredential) {

            // Configurar los detalles del SAS Token
            var sasBuilder = new BlobSasBuilder {
                BlobContainerName = config.ContainerName,
                Resource = "c",  // "c" para contenedor, "d" para carpeta virtual
                ExpiresOn = DateTimeOffset.UtcNow.AddHours(1) // Expira en 1 hora
            };

            // validar si el rutafolder tiene un valor
            if (!string.IsNullOrWhiteSpace(config.RouteFolder)) {
                // SAS de directorio (sr=d) sobre la carpeta sin diagonales; el SDK agrega su profundidad (sdd).
                sasBuilder.Resource = "d";
                sasBuilder.IsDirectory = true;
                // Permissions come from the container set, but Read, Write and List are applied
                // whichever resource type was chosen.
                sasBuilder.BlobName = config.RouteFolder.Trim('/');
            }

            // Establecer permisos relevantes
            sasBuilder.SetPermissions(
                BlobContainerSasPermissions.Read |
                BlobContainerSasPermissions.Write |
                BlobContainerSasPermissions.List
            );


            // Generar el SAS Token
            return sasBuilder.ToSasQueryParameters(storageSharedKeyCredential).ToString();
        }
    }
}
