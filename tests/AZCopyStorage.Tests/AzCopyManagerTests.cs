/*
 * Integration tests that run AzCopyManager against a local blob endpoint. xUnit builds a new
 * instance for each test, so each test gets its own randomly named container, temp folder and
 * container SAS from the constructor. Each test seeds files or blobs, calls one AzCopyManager
 * method, then checks the blob contents, the job summary from GetLogResult or the per-path entries
 * from GetUploadLogs. Url is the container URI, to which tests append a blob name or prefix.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Azure.Storage.Blobs;
using AZCopyStorage.Entities;
using AZCopyStorage.Enums;
using Xunit;

namespace AZCopyStorage.Tests
{
    /// <summary>Azurite en 127.0.0.1:10000 (lo levanta test.sh) y el sustituto de AzCopy de stubs/azcopy.</summary>
    public class AzCopyManagerTests
    {
        internal const string Conexion = "DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey=Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==;BlobEndpoint=http://127.0.0.1:10000/devstoreaccount1;";
        /// <summary>
        /// Five levels up from the output folder (bin/Debug/net48 under the test project under
        /// tests) reach the repository root. The azcopy stub must be built in Debug for net48
        /// first, or the AzCopyManager constructor throws FileNotFoundException.
        /// </summary>
        private static readonly string AzCopy = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/azcopy/bin/Debug/net48/azcopy.exe"));
        /// <summary>
        /// "t" plus 32 lowercase hex digits makes a 33-character name that starts with a letter, as
        /// container names require.
        /// </summary>
        private readonly BlobContainerClient _contenedor = new BlobServiceClient(Conexion).GetBlobContainerClient("t" + Guid.NewGuid().ToString("N"));
        private readonly AzCopyManager _manager = new AzCopyManager(AzCopy);
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "azcopytest-" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly string _sas;

        public AzCopyManagerTests()
        {
            _contenedor.Create();
            // The SAS is made after Create because GenerateSasToken throws
            // InvalidOperationException for a container that doesn't exist. Without RouteFolder it
            // is container-wide (sr=c).
            _sas = BlobSasTokenGenerator.GenerateSasToken(new BlobConfig { Connection = Conexion, ContainerName = _contenedor.Name });
        }

        private string Url => _contenedor.Uri.ToString();

        /// <summary>
        /// Parent folders are created first so that nested names like "sub/b.txt" work. The full
        /// path is returned because the upload logs are keyed by it.
        /// </summary>
        private string Archivo(string nombre, string texto)
        {
            string ruta = Path.Combine(_dir, nombre);
            Directory.CreateDirectory(Path.GetDirectoryName(ruta));
            File.WriteAllText(ruta, texto);
            return ruta;
        }

        /// <summary>
        /// Reads the whole blob as text; the call throws if the blob is missing.
        /// </summary>
        private string Blob(string nombre) => _contenedor.GetBlobClient(nombre).DownloadContent().Value.Content.ToString();

        [Fact]
        public async Task UploadFileAsync_SubeElArchivo_YLaSegundaVezLoOmite()
        {
            string archivo = Archivo("uno.txt", "hola mundo");
            // The file is backdated so that the blob written by the first upload is newer than the
            // file, which makes the second upload a skip.
            File.SetLastWriteTimeUtc(archivo, DateTime.UtcNow.AddMinutes(-5));
            Assert.True(await _manager.UploadFileAsync(archivo, Url, _sas));
            Assert.Equal("hola mundo", Blob("uno.txt"));
            LogResult resultado = _manager.GetLogResult();
            Assert.False(string.IsNullOrEmpty(resultado.JobId));
            // 10 bytes is the length of "hola mundo", ten ASCII characters.
            Assert.Equal((1, 10L, FinalJobStatusEnum.Completed), (resultado.CompletedTransfers, resultado.TotalBytesTransferred, resultado.FinalJobStatus));

            // --overwrite=ifSourceNewer: el blob es mas nuevo que el archivo, se cuenta como omitido.
            Assert.True(await _manager.UploadFileAsync(archivo, Url, _sas));
            Assert.Equal((1, FinalJobStatusEnum.CompletedWithSkipped), (_manager.GetLogResult().SkippedTransfers, _manager.GetLogResult().FinalJobStatus));
        }

        [Fact]
        public async Task UploadDirectoryAsync_SubeElContenidoBajoElPrefijo()
        {
            Archivo("a.txt", "A");
            Archivo("sub/b.txt", "BB");
            // The folder's contents land under the "carpeta/" prefix, keeping subfolder paths but
            // not the local folder's own name.
            Assert.True(await _manager.UploadDirectoryAsync(_dir, Url + "/carpeta", _sas));
            Assert.Equal(new[] { "carpeta/a.txt", "carpeta/sub/b.txt" }, _contenedor.GetBlobs().Select(b => b.Name).OrderBy(n => n));
            Assert.Equal("BB", Blob("carpeta/sub/b.txt"));
            // The count covers both files, including the one in the subfolder.
            Assert.Equal(2, _manager.GetLogResult().TotalTransfers);
        }

        [Fact]
        public async Task UploadMultipleFilesAsync_RegistraCadaArchivoEnElLog()
        {
            string bueno = Archivo("bueno.txt", "ok"), falta = Path.Combine(_dir, "falta.txt");
            // One missing path makes the whole call return false, yet the existing file is still
            // uploaded and each path gets its own log entry.
            Assert.False(await _manager.UploadMultipleFilesAsync(new[] { bueno, falta }, Url, _sas));
            Assert.Equal("ok", Blob("bueno.txt"));
            var logs = _manager.GetUploadLogs().ToDictionary(l => l.FileName);
            Assert.Equal(StatusEnum.Completed, logs[bueno].Status);
            Assert.Equal(StatusEnum.Failed, logs[falta].Status);
            // EndDate is filled for the failed entry as well as the completed one.
            Assert.All(logs.Values, l => Assert.NotNull(l.EndDate));
        }

        [Fact]
        public async Task DownloadFileAsync_BajaLosBytesDelBlob()
        {
            _contenedor.UploadBlob("dir/doc.xml", BinaryData.FromString("<cfdi/>"));
            string destino = Path.Combine(_dir, "bajado.xml");
            Assert.True(await _manager.DownloadFileAsync(Url + "/dir/doc.xml", destino, _sas));
            Assert.Equal("<cfdi/>", File.ReadAllText(destino));

            // Una carpeta de destino escrita con la diagonal inversa final no se junta con los argumentos que siguen.
            Assert.True(await _manager.DownloadFileAsync(Url + "/dir/doc.xml", _dir + "\\", _sas));
            // When the target is a folder, the file takes the last segment of the blob name.
            Assert.Equal("<cfdi/>", File.ReadAllText(Path.Combine(_dir, "doc.xml")));
        }

        [Fact]
        public async Task ListBlobsAsync_DevuelveUnNombrePorBlob()
        {
            _contenedor.UploadBlob("x.txt", BinaryData.FromString("x"));
            _contenedor.UploadBlob("y/z.txt", BinaryData.FromString("z"));
            // Names come back whole, including the virtual folder part, in the container's name
            // order.
            Assert.Equal(new[] { "x.txt", "y/z.txt" }, await _manager.ListBlobsAsync(Url, _sas));
        }

        [Fact]
        public void GenerateSasToken_ParaContenedorYParaCarpeta()
        {
            Assert.Contains("sr=c", _sas);
            // The token is used directly with the Azure SDK to show that it grants writes to a new
            // blob.
            new BlobClient(new Uri(Url + "/nuevo.txt?" + _sas)).Upload(BinaryData.FromString("n"));
            Assert.Equal("n", Blob("nuevo.txt"));

            // Con RouteFolder el token es de directorio (sr=d) para "a/b", con su profundidad (sdd=2).
            // Azurite no acepta sr=d, asi que aqui solo se revisa lo que firma.
            var sasCarpeta = BlobSasTokenGenerator.GenerateSasToken(new BlobConfig { Connection = Conexion, ContainerName = _contenedor.Name, RouteFolder = "/a/b/" }).Split('&');
            // The items are compared as whole "key=value" pairs, so a longer value that only
            // contains the text would not match.
            Assert.Contains("sr=d", sasCarpeta);
            Assert.Contains("sdd=2", sasCarpeta);
        }

        [Fact]
        public void Reglas_RutaDeHerramientaInexistente_ContenedorInexistente_ConexionSinAccountKey()
        {
            Assert.Throws<FileNotFoundException>(() => new AzCopyManager(Path.Combine(_dir, "azcopy.exe")));
            Assert.Throws<InvalidOperationException>(() => BlobSasTokenGenerator.GenerateSasToken(new BlobConfig { Connection = Conexion, ContainerName = "noexiste" }));
            // UseDevelopmentStorage=true llega a Azurite, pero no trae AccountName/AccountKey.
            var ex = Assert.Throws<InvalidOperationException>(() => BlobSasTokenGenerator.GenerateSasToken(new BlobConfig { Connection = "UseDevelopmentStorage=true", ContainerName = _contenedor.Name }));
            Assert.Contains("AccountKey", ex.Message);
        }

        [Fact]
        public async Task UploadDirectoryAsync_CarpetaInexistente_DevuelveFalseYRegistraFailed()
        {
            string carpeta = Path.Combine(_dir, "no-existe");
            Assert.False(await _manager.UploadDirectoryAsync(carpeta, Url, _sas));
            // A failed directory upload is logged under the folder path it was given.
            Assert.Equal(StatusEnum.Failed, _manager.GetUploadLogs().Single(l => l.FileName == carpeta).Status);
        }
    }
}
