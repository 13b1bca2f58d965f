/*
 * Tests how AuditaNETFunctions reads its settings from the configuration tables and builds the
 * command lines that launch AuditaNET. Each test runs Entorno.Bases() first through the
 * constructor, then inserts the rows it needs with Entorno.Ejecutar and checks the returned values
 * or the logged launches.
 */
using System;
using System.IO;
using SATDownloaderCore.Classes;
using SATDownloaderCore.Entities;
using Xunit;
using G = SATDownloaderCore.Classes.Global;

namespace SATDownloaderCore.Tests
{
    public class AuditaNETFunctionsTests
    {
        /// <summary>
        /// Expected paths are built from the same auditaNETPath app setting that the code under
        /// test reads.
        /// </summary>
        private static readonly string CarpetaAuditaNET = System.Configuration.ConfigurationManager.AppSettings["auditaNETPath"];

        public AuditaNETFunctionsTests()
        {
            Entorno.Bases();
        }

        private static void Configuracion(int numDoc, string dirImport, string ciec, bool clientes = false, bool productos = false)
        {
            // @p0 appears twice, so the one numDoc value fills both CVE_ENC and NUM_DOC.
            Entorno.Ejecutar(G.EbookConnectionString, "INSERT INTO SATBrowserConfig (CVE_ENC, NUM_DOC, dirImport, ContrasenaSAT, importClient, importProduct) VALUES (@p0, @p0, @p1, @p2, @p3, @p4)",
                numDoc, dirImport, ciec, clientes, productos);
        }

        [Fact]
        public void CarpetaDeImportacion_EsDownloaderEnLaMasReciente()
        {
            // Of two configuration rows, the one with the higher NUM_DOC is expected to win, which
            // gives Importaciones\Downloader under the AuditaNET folder.
            Configuracion(1, "Anterior", "x");
            Configuracion(2, "Importaciones", "x");

            var carpeta = AuditaNETFunctions.GetImportationFolder();

            Assert.Equal(Path.Combine(CarpetaAuditaNET, "Importaciones", "Downloader"), carpeta);
            // The folder is expected to be created by the call if it does not exist.
            Assert.True(Directory.Exists(carpeta));
        }

        [Fact]
        public void Ciec_SaleDeLaConfiguracionMasReciente()
        {
            Configuracion(1, "Importaciones", "anterior");
            Configuracion(2, "Importaciones", "ciec123");

            Assert.Equal("ciec123", AuditaNETFunctions.GetCiec());
        }

        [Theory]
        [InlineData("A", "EKU9003173C9", "ESCUELA KEMPER URGATE")]
        [InlineData("I", "", "")]
        public void Empresa_SaleDeLaTablaDelBloqueActivo(string estatus, string rfc, string razonSocial)
        {
            // With ESTATUS "A" the block is active and the company row is returned; with "I" both
            // values come back empty.
            Entorno.Ejecutar(G.EbookConnectionString, "INSERT INTO dbCONF_BLOQ (CVE_BLOQ, DES_BLOQ, ESTATUS) VALUES (5, 'Empresa eFact_CompanyInfo', @p0)", estatus);
            Entorno.Ejecutar(G.EbookConnectionString, "INSERT INTO dbMAESTRA (CVE_ENC, CVE_BLOQ, TAB_ENC) VALUES (1, 5, 'eFact_CompanyInfo')");
            Entorno.Ejecutar(G.EbookConnectionString, "INSERT INTO eFact_CompanyInfo (NUM_DOC, RFC, RazonSocial) VALUES (1, 'EKU9003173C9', 'ESCUELA KEMPER URGATE')");

            Assert.Equal((rfc, razonSocial), AuditaNETFunctions.GetCompanyInfo());
        }

        [Fact]
        public void Lanzamientos_CorrenAuditaNETConSuLineaDeComando()
        {
            Configuracion(1, "Importaciones", "x", clientes: true, productos: true);
            // The password is stored encrypted, and the launched command line is expected to carry
            // it decrypted as "secreto".
            Entorno.Ejecutar(G.PasswordConnectionString, "INSERT INTO dbTABPASS (INICPW, PASET) VALUES ('LORVAVEX', @p0)", global::Global.Encryption.Encrypt("secreto"));
            // Putting stubs/cmd first on PATH makes the launches resolve to the stub, whose
            // arguments the assertion expects to find one per line in AuditaNET.log.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Entorno.Raiz, "stubs", "cmd") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            var registro = Path.Combine(CarpetaAuditaNET, "AuditaNET.log");
            // The log is deleted first so that it holds only these two launches.
            File.Delete(registro);
            var carpeta = Entorno.NuevaCarpeta();

            AuditaNETFunctions.LauchImportationByFolder(carpeta, true, false);
            AuditaNETFunctions.LauchCancellatedVerification(new DownloadInfo { StartDate = new DateTime(2024, 1, 1), EndDate = new DateTime(2024, 1, 31), Emited = true }, false);

            // Dates are expected in day-month-year form with dashes, so the January range becomes
            // 01-01-2024 to 31-01-2024.
            Assert.Equal(new[] {
                $"LORVAVEX secreto ANRI {carpeta} 1 0 1 0 0 1 0 0 [ProjectId=7] 1",
                "LORVAVEX secreto ANBQ 01-01-2024 31-01-2024 1 0 0 0 [ProjectId=7]" }, File.ReadAllLines(registro));
        }
    }
}
