// Sustituto de AzCopy (la herramienta de copia de Azure Storage) para AzCopyManager de 001_AZCopyStorage.
// Formas que arma la libreria:
//   azcopy copy ORIGEN DESTINO [--recursive] [--overwrite=ifSourceNewer]
//     archivo local -> URL de blob o de contenedor/carpeta (con SAS); "carpeta\*" o "carpeta/*" con
//     --recursive -> prefijo de blobs; URL de blob -> archivo local.
//   azcopy list URL?SAS      (un nombre de blob por linea)
// Mueve los bytes de verdad contra el endpoint de blobs (Azurite o Azure) e imprime las lineas de
// resumen que lee LogProcessor. Sale con codigo distinto de cero cuando alguna transferencia falla.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Azure;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;

namespace AzCopyStub
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            try
            {
                if (args.Length == 2 && args[0] == "list")
                {
                    var uri = new BlobUriBuilder(new Uri(args[1]));
                    string prefix = uri.BlobName;
                    uri.BlobName = string.Empty;
                    foreach (var blob in new BlobContainerClient(uri.ToUri()).GetBlobs(new GetBlobsOptions { Prefix = string.IsNullOrEmpty(prefix) ? null : prefix }))
                    {
                        Console.WriteLine(blob.Name);
                    }
                    return 0;
                }
                if (args.Length >= 3 && args[0] == "copy")
                {
                    return Copy(args[1], args[2], args.Contains("--recursive"), args.Contains("--overwrite=ifSourceNewer"));
                }
                Console.Error.WriteLine("uso: azcopy copy ORIGEN DESTINO [--recursive] [--overwrite=ifSourceNewer] | azcopy list URL");
                return 2;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("failed to perform command due to error: " + ex.Message);
                return 1;
            }
        }

        private static int Copy(string src, string dst, bool recursive, bool ifSourceNewer)
        {
            var reloj = Stopwatch.StartNew();
            Console.WriteLine($"Job {Guid.NewGuid()} has started");
            bool upload = IsUrl(dst);
            int total = 0, completed = 0, failed = 0, skipped = 0;
            long bytes = 0;
            List<(string local, BlobClient blob)> transfers;
            try
            {
                transfers = upload ? UploadTransfers(src, dst, recursive) : DownloadTransfers(src, dst);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("cannot start job due to error: " + ex.Message);
                transfers = new List<(string, BlobClient)>();
            }

            foreach (var (local, blob) in transfers)
            {
                total++;
                try
                {
                    // ifSourceNewer: se omite cuando el destino es igual o mas nuevo que el origen.
                    DateTimeOffset? dstTime = upload ? BlobTime(blob) : File.Exists(local) ? new DateTimeOffset(File.GetLastWriteTimeUtc(local)) : (DateTimeOffset?)null;
                    DateTimeOffset srcTime = upload ? new DateTimeOffset(File.GetLastWriteTimeUtc(local)) : blob.GetProperties().Value.LastModified;
                    if (ifSourceNewer && dstTime >= srcTime)
                    {
                        skipped++;
                        continue;
                    }
                    if (upload)
                    {
                        blob.Upload(local, overwrite: true);
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(local)));
                        blob.DownloadTo(local);
                    }
                    bytes += new FileInfo(local).Length;
                    completed++;
                }
                catch (Exception ex)
                {
                    failed++;
                    Console.Error.WriteLine($"ERROR {local}: {ex.Message.Split('\n')[0]}");
                }
            }

            string status = failed == 0 && total > 0 ? (skipped > 0 ? "CompletedWithSkipped" : "Completed")
                : (completed + skipped > 0 ? "CompletedWithErrors" : "Failed");
            Console.WriteLine("Elapsed Time (Minutes): " + reloj.Elapsed.TotalMinutes.ToString("0.0000", CultureInfo.InvariantCulture));
            Console.WriteLine("Total Number of Transfers: " + total);
            Console.WriteLine("Number of File Transfers Completed: " + completed);
            Console.WriteLine("Number of File Transfers Failed: " + failed);
            Console.WriteLine("Number of File Transfers Skipped: " + skipped);
            Console.WriteLine("Total Number of Bytes Transferred: " + bytes);
            Console.WriteLine("Final Job Status: " + status);
            return status.StartsWith("Completed") && failed == 0 ? 0 : 1;
        }

        /// <summary>
        /// Archivo -> blob (a una URL de contenedor o terminada en "/" se le agrega el nombre del archivo);
        /// "carpeta\*" -> su contenido bajo el prefijo; una carpeta sin comodin va con su propio nombre.
        /// </summary>
        private static List<(string, BlobClient)> UploadTransfers(string src, string dst, bool recursive)
        {
            string prefix = new BlobUriBuilder(new Uri(dst)).BlobName;
            bool contents = src.EndsWith("\\*") || src.EndsWith("/*");
            string dir = contents ? src.Substring(0, src.Length - 2) : src;
            if (!contents && File.Exists(src))
            {
                string name = prefix.Length == 0 || prefix.EndsWith("/") ? prefix + Path.GetFileName(src) : prefix;
                return new List<(string, BlobClient)> { (src, Blob(dst, name)) };
            }
            if (!Directory.Exists(dir))
            {
                throw new FileNotFoundException("no existe el origen " + src);
            }
            if (!contents && !recursive)
            {
                throw new ArgumentException("una carpeta como origen necesita --recursive");
            }

            dir = Path.GetFullPath(dir).TrimEnd('/', '\\');
            string root = (prefix.Length == 0 ? string.Empty : prefix.TrimEnd('/') + "/") + (contents ? string.Empty : Path.GetFileName(dir) + "/");
            return Directory.GetFiles(dir, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                .Select(f => (f, Blob(dst, root + f.Substring(dir.Length + 1).Replace('\\', '/')))).ToList();
        }

        /// <summary>Blob -> archivo (dentro de la carpeta si el destino es una carpeta existente).</summary>
        private static List<(string, BlobClient)> DownloadTransfers(string src, string dst)
        {
            string name = new BlobUriBuilder(new Uri(src)).BlobName;
            string local = Directory.Exists(dst) ? Path.Combine(dst, name.Split('/').Last()) : dst;
            return new List<(string, BlobClient)> { (local, Blob(src, name)) };
        }

        private static BlobClient Blob(string url, string name)
        {
            return new BlobClient(new BlobUriBuilder(new Uri(url)) { BlobName = name }.ToUri());
        }

        private static DateTimeOffset? BlobTime(BlobClient blob)
        {
            try
            {
                return blob.GetProperties().Value.LastModified;
            }
            catch (RequestFailedException ex) when (ex.Status == 404)
            {
                return null;
            }
        }

        private static bool IsUrl(string value)
        {
            return value.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || value.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
        }
    }
}
