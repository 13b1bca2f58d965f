using AZCopyStorage.ConfigBlob.Common;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.Classes;
using LORVAVEX.PROCNASA.DataAccess;
using SATProcessCore.BusinessLayer.Configuration.Service;
using SATProcessCore.EntityObjects.Configuration.Service;
using SATProcessCore.Properties;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace LORVAVEX.Tests
{
    /// <summary>
    /// El monitor de solicitudes por su despachador, con el sustituto de SQL Server (127.0.0.1,14330), el del servicio de
    /// descarga masiva del SAT (stubs/satws en 127.0.0.1:8096, portal de stubs/php-downloader) y el de SMTP; el módulo de
    /// cada paso es LORVAVEX.dll de la carpeta de las pruebas, que lee ahí Lorvavex.sys, Projects.sys, Permisos.cfg y la
    /// configuración del servicio. Proyecto 1: e.firma de EKU9003173C9; proyecto 2: sin e.firma.
    /// </summary>
    public class MonitorSolicitudesTests : IDisposable
    {
        /// <summary>
        /// Server in "host,port" form, used in every connection string and written into both
        /// configuration files.
        /// </summary>
        private const string Servidor = "127.0.0.1,14330";
        /// <summary>
        /// The module reads its configuration files from this folder, so the constructor writes
        /// them here and Dispose deletes them.
        /// </summary>
        private static readonly string Programa = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Files that Dispose deletes; the last name comes from settings and is the file that
        /// SaveToFile writes in the constructor.
        /// </summary>
        private static readonly string[] Archivos = { "Lorvavex.sys", "Projects.sys", "Permisos.cfg", Settings.Default.ServiceConfigurationFileName };
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own system database
        /// name and never sees another test's rows.
        /// </summary>
        private readonly string Sistema = "MonSys_" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// Prefix of the two eBook databases; the project id 1 or 2 is appended to it.
        /// </summary>
        private readonly string Ebook = "MonEbook_" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// Its Port is the value written into the service configuration, and Dispose stops it.
        /// </summary>
        private readonly CLS_SocketServer Sockets = new CLS_SocketServer(0);

        public MonitorSolicitudesTests()
        {
            // Key/value pairs for Lorvavex.sys; the system entries and the password entries both
            // point at the same server and the same per-test database.
            string[,] llaves = { { "Server", Servidor }, { "Username", "sa" }, { "Password", "sa" }, { "DbSystem", Sistema },
                                 { "ServerPassword", Servidor }, { "UsernamePassword", "sa" }, { "PasswordPassword", "sa" }, { "DbPassword", Sistema } };
            // Each pair becomes an add element with a plain key attribute and a value encrypted
            // with AESHelper.
            File.WriteAllText(Path.Combine(Programa, "Lorvavex.sys"), new XElement("configuration", Enumerable.Range(0, llaves.GetLength(0))
                .Select(i => new XElement("add", new XAttribute("key", llaves[i, 0]), new XAttribute("value", AESHelper.Encrypt(llaves[i, 1]))))).ToString());
            XElement proyectos = new XElement("projects");
            foreach (int id in new[] { 1, 2 })
            {
                // Flat name/value list: pair i is campos[2i] as the element name and campos[2i+1]
                // as its value, so i=0 gives a ProjectId element holding Encrypt("1").
                string[] campos = { "ProjectId", id.ToString(), "ProjectName", "Empresa " + id, "EbookServer", Servidor, "EbookUser", "sa", "EbookPassword", "sa", "EbookDatabase", Ebook + id };
                // Only the element values are encrypted; the projects/project structure stays
                // plain XML.
                proyectos.Add(new XElement("project", Enumerable.Range(0, campos.Length / 2).Select(i => new XElement(campos[2 * i], AESHelper.Encrypt(campos[2 * i + 1])))));
            }
            File.WriteAllText(Path.Combine(Programa, "Projects.sys"), proyectos.ToString());
            // Plain-text permissions: JPR gets projects 1 and 2.
            File.WriteAllText(Path.Combine(Programa, "Permisos.cfg"), "<Permisos><Usuario Iniciales=\"JPR\"><Proyecto Id=\"1\"/><Proyecto Id=\"2\"/></Usuario></Permisos>");
            // Service configuration with the socket port, the user initials and one parallel
            // download; the second argument is null.
            new CLS_Configuration_BAL().SaveToFile(new CLS_Configuration_Info { Port = Sockets.Port, MinetraUserInitials = "JPR", ParallelDownloads = 1 }, null);

            // Reads the Lorvavex.sys written above, so it has to come after the file writes and
            // before the user lookup that follows.
            GLOBAL.CONFIG = new CLS_Config99("Lorvavex", Programa);
            GLOBAL.CONFIG.Read();
            // Scripts run in the listed order from the sql folder next to the test binaries.
            foreach (string script in new[] { "dbTABPASS", "dbSolicitudUsuario", "dbScheduledDocumentLog", "dbSchedulingDocument" })
                Sql(Sistema, File.ReadAllText(Path.Combine(Programa, "sql", script + ".sql")));
            // JPR's password is "clave"; the ANDG test expects this value to pass and "otra" to
            // fail.
            Sql(Sistema, "INSERT INTO dbTABPASS (INICPW, NOMBREPW, PASET) VALUES ('JPR', 'Usuario', 'clave')");
            // Both eBook databases get the same seven scripts; only project 1 gets a SATFiel row
            // afterwards.
            foreach (int id in new[] { 1, 2 })
                foreach (string script in new[] { "dbMAESTRA", "SATFiel", "gMaestraSAT", "dbSolicitudSAT", "dbSatCfdiDiario", "dbCuadresDiarios", "dbControlSolicitud" })
                    Sql(Ebook + id, File.ReadAllText(Path.Combine(Programa, "sql", script + ".sql")));
            // Climbs five folders up from the base directory to reach the stubs tree, so the path
            // depends on how deep the build output sits.
            string fiel = Path.Combine(Programa, "..", "..", "..", "..", "..", "stubs", "php-downloader", "ejemplo", "fiel", "certificado.cer");
            // A parameterized command sends the certificate as binary; the same bytes fill both
            // ArchivoCer and ArchivoKey, for document 1 in project 1 only.
            using (var conexion = new System.Data.SqlClient.SqlConnection(Cadena(Ebook + 1)))
            using (var comando = new System.Data.SqlClient.SqlCommand("INSERT INTO SATFiel (NUM_DOC, ArchivoCer, ArchivoKey) VALUES (1, @Cer, @Cer)", conexion))
            {
                comando.Parameters.AddWithValue("@Cer", File.ReadAllBytes(fiel));
                conexion.Open();
                comando.ExecuteNonQuery();
            }
            // Needs the dbTABPASS row inserted above.
            GLOBAL.gUsuario = CLS_USUARIO.GetUsuaurioByInicialesDbPass("JPR");
            GeneralProperties.SocketServer = Sockets;
            // The four sleep times are set in process-wide Settings.Default and stay set for every
            // later test in the same process.
            Settings.Default["RequestMonitorSleepTime"] = 200;
            Settings.Default["IntegritySleepTime"] = 200;
            Settings.Default["CanceledVerificationSleepTime"] = 200;
            Settings.Default["ScheduledDocumentStatusSleepTime"] = 200;
        }

        public void Dispose()
        {
            // Only the socket server and the configuration files are cleaned up; the databases and
            // the TEMP and DOCUMENTOS folders remain.
            Sockets.Stop();
            // File.Delete does not throw when a file is already missing.
            foreach (string archivo in Archivos)
                File.Delete(Path.Combine(Programa, archivo));
        }

        /// <summary>
        /// Every helper connects as sa/sa to the same server; only the database name changes.
        /// </summary>
        private static string Cadena(string baseDatos) => SqlHelper.BuildSQLConnectionString(Servidor, "sa", "sa", baseDatos);

        private static void Sql(string baseDatos, string sql) => SqlHelper.ExecuteNonQuery(sql, Cadena(baseDatos));

        /// <summary>
        /// Returns null when the query yields no rows, which is the condition Monitorear's loop
        /// tests.
        /// </summary>
        private static DataRow Fila(string baseDatos, string sql) => SqlHelper.ExecuteDatatable(sql, Cadena(baseDatos)).Rows.Cast<DataRow>().FirstOrDefault();

        /// <summary>
        /// Corre el monitor hasta que la consulta de la base dé un renglón (a lo más 90 s) y lo detiene.
        /// </summary>
        private DataRow Monitorear(string baseDatos, string sql)
        {
            // pathinstaltionService points the monitor at the base directory where the
            // configuration files and LORVAVEX.dll are.
            CLS_MonitorSolicitudesSat_BAL monitor = new CLS_MonitorSolicitudesSat_BAL() { pathinstaltionService = Programa };
            monitor.Start();
            // The finally block stops the monitor even when a query throws, so no monitor keeps
            // running into the next test.
            try
            {
                Stopwatch reloj = Stopwatch.StartNew();
                DataRow fila;
                // The query runs before the time check, so it always runs at least once; after 90
                // s the loop ends and returns null, which the tests reject with Assert.NotNull.
                while ((fila = Fila(baseDatos, sql)) == null && reloj.Elapsed < TimeSpan.FromSeconds(90))
                    Thread.Sleep(500);
                return fila;
            }
            finally
            {
                monitor.Stop();
            }
        }

        /// <summary>
        /// Builds the INSERT by concatenation: extra is a column list starting with a comma and
        /// valores holds the matching values, so ", IsScheduled" with ", 1" adds IsScheduled = 1.
        /// User JPR, project 1, 1 to 31 January 2024 and TipoComprobante 0 are always the same.
        /// </summary>
        private void SolicitudUsuario(string id, int estatus, string extra = "", string valores = "")
        {
            Sql(Sistema, "INSERT INTO dbSolicitudUsuario (IdInterno, Usuario, IdProject, FechaInicial, FechaFinal, TipoComprobante, EstatusSolicitud" + extra
                + ") VALUES ('" + id + "', 'JPR', 1, '2024-01-01', '2024-01-31', 0, " + estatus + valores + ")");
        }

        [Fact]
        public void SolicitudEnEspera_TerminaCompletadaConSusCfdiEnGMaestraSAT()
        {
            // Status 0 with no dbSolicitudSAT row; the assertions below expect such a row for
            // SOL-1 once the monitor has run.
            SolicitudUsuario("SOL-1", 0);

            // Waits until the request reaches EstatusSolicitud 2.
            DataRow usuario = Monitorear(Sistema, "SELECT * FROM dbSolicitudUsuario WHERE IdInterno = 'SOL-1' AND EstatusSolicitud = 2");

            Assert.NotNull(usuario);
            // Convert.ToInt32 evens out the column types: EstatusInterno 5, 2 comprobantes, 100
            // percent.
            Assert.Equal(new[] { 5, 2, 100 }, new[] { usuario["EstatusInterno"], usuario["TotalComprobantes"], usuario["PorcentajeDescarga"] }.Select(Convert.ToInt32));
            DataRow sat = Fila(Ebook + 1, "SELECT * FROM dbSolicitudSAT WHERE IdSolicitudUsuario = 'SOL-1'");
            // Both status columns end at 12, and NumeroCFDIs matches the two CFDI in gMaestraSAT.
            Assert.Equal(new[] { 12, 12, 2 }, new[] { sat["Estatus"], sat["EstatusAuditaNET"], sat["NumeroCFDIs"] }.Select(Convert.ToInt32));
            DataTable maestra = SqlHelper.ExecuteDatatable("SELECT UUIDSAT, RFCEmisorSAT, TotalSAT, OrigenSAT FROM gMaestraSAT ORDER BY UUIDSAT", Cadena(Ebook + 1));
            // ORDER BY gives a fixed order to compare the two UUIDs against.
            Assert.Equal(new[] { "1B2E1A52-4D2C-4F4E-9C0B-0A1E2B3C4D01", "1B2E1A52-4D2C-4F4E-9C0B-0A1E2B3C4D02" }, maestra.Rows.Cast<DataRow>().Select(x => (string)x["UUIDSAT"]));
            Assert.All(maestra.Rows.Cast<DataRow>(), x => Assert.Equal(new object[] { "EKU9003173C9", "Clientes" }, new[] { x["RFCEmisorSAT"], x["OrigenSAT"] }));
            // The Tipo 0 daily counts add up to the same 2 CFDI.
            Assert.Equal(2, Convert.ToInt32(Fila(Ebook + 1, "SELECT SUM(Cantidad) AS n FROM dbSatCfdiDiario WHERE Tipo = 0")["n"]));
            // No control row may remain after completion.
            Assert.Null(Fila(Ebook + 1, "SELECT * FROM dbControlSolicitud"));
        }

        [Fact]
        public void SolicitudProgramadaQueCuadra_TerminaCompletadaYSuDocumentoAl100()
        {
            // Documento CD_CFDI de la empresa del proyecto 1; su solicitud es del 10 de enero (un CFDI emitido en el portal)
            // y el cuadre de metadatos de ese día dice 1, como lo guarda la importación de una solicitud de metadatos.
            Sql(Sistema, @"INSERT INTO dbSchedulingDocument (DocumentKey, SchedulingKey, ExecutionDate) VALUES ('CD_CFDI', 'PROG', '2024-02-01');
                INSERT INTO dbSchedulingCompanies (SchedulingDocumentId, CompanyId, Rfc) VALUES (1, 1, 'EKU9003173C9');
                INSERT INTO dbSolicitudUsuario (IdInterno, Usuario, IdProject, FechaInicial, FechaFinal, TipoComprobante, EstatusSolicitud, IsScheduled, ScheduledDocumentID)
                VALUES ('PROG-1', 'JPR', 1, '2024-01-10', '2024-01-10', 0, 0, 1, 1)");
            // Day cuadre for 10 January with EmitidasMeta and EmitidasCFDI both 1, matching the
            // one CFDI the request should bring.
            Sql(Ebook + 1, "INSERT INTO dbCuadresDiarios (Fecha, TipoComprobantesFaltantes, Estatus, EmitidasMeta, EmitidasCFDI) VALUES ('2024-01-10 00:00:00.000', 0, 1, 1, 1)");

            // The only scheduled document in this test's database, so Status = 2 can only match
            // it.
            DataRow documento = Monitorear(Sistema, "SELECT * FROM dbSchedulingDocument WHERE Status = 2");

            Assert.NotNull(documento);
            Assert.Equal(100, Convert.ToInt32(documento["ProgressPorcentage"]));
            DataRow usuario = Fila(Sistema, "SELECT * FROM dbSolicitudUsuario WHERE IdInterno = 'PROG-1'");
            // The request itself ends at status 2, internal 5, 1 comprobante and 100 percent.
            Assert.Equal(new[] { 2, 5, 1, 100 }, new[] { usuario["EstatusSolicitud"], usuario["EstatusInterno"], usuario["TotalComprobantes"], usuario["PorcentajeDescarga"] }.Select(Convert.ToInt32));
        }

        [Fact]
        public void DescargaFallida_DetieneLaSolicitudConSuMensaje()
        {
            // Status 1 with a SAT request already at 2, whose package NO-EXISTE_01 should fail to
            // download.
            SolicitudUsuario("SOL-2", 1);
            Sql(Ebook + 1, @"INSERT INTO dbSolicitudSAT (IdSolicitud, IdSolicitudUsuario, TipoSolicitud, FechaInicial, FechaFinal, Estatus, EstatusAuditaNET, NumeroCFDIs, Paquetes)
                VALUES ('NO-EXISTE', 'SOL-2', 'CFDI', '2024-01-01', '2024-01-31', 2, 2, 1, 'NO-EXISTE_01')");

            // Waits for EstatusSolicitud 3 instead of 2.
            DataRow usuario = Monitorear(Sistema, "SELECT * FROM dbSolicitudUsuario WHERE IdInterno = 'SOL-2' AND EstatusSolicitud = 3");

            Assert.NotNull(usuario);
            Assert.Equal(4, Convert.ToInt32(usuario["EstatusInterno"]));
            // The message carries the package id and the download error text.
            Assert.Contains("DescargaFallida: Paquete NO-EXISTE_01: No se encontró la información", (string)usuario["Mensaje"]);
            DataRow sat = Fila(Ebook + 1, "SELECT * FROM dbSolicitudSAT WHERE IdSolicitud = 'NO-EXISTE'");
            // The SAT request ends at 5 in both status columns, and nothing reaches gMaestraSAT.
            Assert.Equal(new[] { 5, 5 }, new[] { sat["Estatus"], sat["EstatusAuditaNET"] }.Select(Convert.ToInt32));
            Assert.Empty(SqlHelper.ExecuteDatatable("SELECT * FROM gMaestraSAT", Cadena(Ebook + 1)).Rows);
        }

        [Fact]
        public void SolicitudDividida_SeCierraConSusHijasYCierraLaProgramada()
        {
            // HIJA, programada y detenida, reprograma a ORIG: la solicitud P de ORIG se dividió en S1 y S2 de HIJA, que
            // fallaron, pero el cuadre diario dice que los comprobantes de cada día ya están. Las fechas van en la forma
            // en que el sustituto guarda las de los parámetros, para que se comparen como texto.
            SolicitudUsuario("ORIG", 7, ", IsScheduled", ", 1");
            // HIJA has status 3, is scheduled, has ORIG as its parent and holds 3 comprobantes.
            SolicitudUsuario("HIJA", 3, ", IsScheduled, ParentUserRequest, TotalComprobantes", ", 1, 'ORIG', 3");
            // {5} picks the owner: P (empty Padre) belongs to ORIG, and S1 and S2 belong to HIJA.
            // S2, for example, gets 2024-01-02 00:00:00.000 for both dates and 17 in both status
            // columns.
            foreach (var s in new[] { new { Id = "P", Padre = "", Desde = 1, Hasta = 2, Estatus = 16 }, new { Id = "S1", Padre = "P", Desde = 1, Hasta = 1, Estatus = 5 },
                                      new { Id = "S2", Padre = "P", Desde = 2, Hasta = 2, Estatus = 17 } })
                Sql(Ebook + 1, string.Format(@"INSERT INTO dbSolicitudSAT (IdSolicitud, IdSolicitudUsuario, TipoSolicitud, Padre, FechaInicial, FechaFinal, Estatus, EstatusAuditaNET)
                    VALUES ('{0}', '{5}', 'CFDI', '{1}', '2024-01-0{2} 00:00:00.000', '2024-01-0{3} 00:00:00.000', {4}, {4})", s.Id, s.Padre, s.Desde, s.Hasta, s.Estatus, s.Padre == "" ? "ORIG" : "HIJA"));
            // Control row ties P to HIJA; cuadres say 1 emitted on day 1 and 2 on day 2, which
            // match the dbSatCfdiDiario counts and add up to HIJA's TotalComprobantes of 3.
            Sql(Ebook + 1, @"INSERT INTO dbControlSolicitud (IdSolicitud, IdSolicitudUsuario) VALUES ('P', 'HIJA');
                INSERT INTO dbCuadresDiarios (Fecha, TipoComprobantesFaltantes, Estatus, EmitidasMeta, EmitidasCFDI) VALUES ('2024-01-01 00:00:00.000', 0, 1, 1, 1);
                INSERT INTO dbCuadresDiarios (Fecha, TipoComprobantesFaltantes, Estatus, EmitidasMeta, EmitidasCFDI) VALUES ('2024-01-02 00:00:00.000', 0, 1, 2, 2);
                INSERT INTO dbSatCfdiDiario (Fecha, Tipo, Cantidad) VALUES ('2024-01-01 00:00:00.000', 0, 1);
                INSERT INTO dbSatCfdiDiario (Fecha, Tipo, Cantidad) VALUES ('2024-01-02 00:00:00.000', 0, 2);");

            // Waits until the scheduled ORIG request reaches status 2.
            DataRow origen = Monitorear(Sistema, "SELECT * FROM dbSolicitudUsuario WHERE IdInterno = 'ORIG' AND EstatusSolicitud = 2");

            Assert.NotNull(origen);
            // ORIG ends with the 3 comprobantes from the two days.
            Assert.Equal(3, Convert.ToInt32(origen["TotalComprobantes"]));
            Assert.Equal(2, Convert.ToInt32(Fila(Sistema, "SELECT EstatusSolicitud FROM dbSolicitudUsuario WHERE IdInterno = 'HIJA'")["EstatusSolicitud"]));
            DataRow padre = Fila(Ebook + 1, "SELECT * FROM dbSolicitudSAT WHERE IdSolicitud = 'P'");
            // The divided parent P gets 12, code "5000" and its closing message.
            Assert.Equal(new object[] { 12, "5000", "Solicitud dividida por error finalizada correctamente" }, new[] { Convert.ToInt32(padre["EstatusAuditaNET"]), padre["CodEstatus"], padre["Mensaje"] });
            // P, S1 and S2 all end at EstatusAuditaNET 12.
            Assert.Equal(3, SqlHelper.ExecuteDatatable("SELECT * FROM dbSolicitudSAT WHERE EstatusAuditaNET = 12", Cadena(Ebook + 1)).Rows.Count);
            // The control row for P is removed.
            Assert.Null(Fila(Ebook + 1, "SELECT * FROM dbControlSolicitud"));
        }

        [Fact]
        public void CentroDeDescargas_OpinionPorEmpresaConUnaFallidaYSuResumen()
        {
            // The .eml files are read from TEST_DATA_DIR/mail, or from the temp folder when the
            // variable is not set.
            string correos = Path.Combine(Environment.GetEnvironmentVariable("TEST_DATA_DIR") ?? Path.GetTempPath(), "mail");
            // A receiver is set so the summary email can be sent; the finally block clears it
            // again.
            Settings.Default["NotificationReceivers"] = "contador@lorvavex.test";
            // Manual document one minute in the past for two companies: company 1 in project 1,
            // which has e.firma, and company 2 in project 2, which has none.
            Sql(Sistema, @"INSERT INTO dbSchedulingDocument (DocumentKey, SchedulingKey, ExecutionDate, ExecutionType, Manual) VALUES ('OPINION_CUMPLIMIENTO', 'OPN1', '"
                + DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss") + @"', 0, 1);
                INSERT INTO dbSchedulingCompanies (SchedulingDocumentId, CompanyId, Rfc) VALUES (1, 1, 'EKU9003173C9');
                INSERT INTO dbSchedulingCompanies (SchedulingDocumentId, CompanyId, Rfc) VALUES (1, 2, 'XAXX010101000');");
            // Empty marker TEMP/TASKEXEC/OPN1.date under the base directory; the test expects it
            // to remain because one company fails.
            string marca = Path.Combine(Programa, "TEMP", "TASKEXEC", "OPN1.date");
            Directory.CreateDirectory(Path.GetDirectoryName(marca));
            File.WriteAllText(marca, "");
            try
            {
                // Waits for any document with a Result.
                DataRow documento = Monitorear(Sistema, "SELECT * FROM dbSchedulingDocument WHERE Result IS NOT NULL");

                Assert.NotNull(documento);
                // Status 3, a message counting one failed download, and 50 percent, that is one of
                // two companies done.
                Assert.Equal(new object[] { 3, "Se encontraron 1 descarga(s) fallida(s).", 50 }, new[] { Convert.ToInt32(documento["Status"]), documento["Result"], Convert.ToInt32(documento["ProgressPorcentage"]) });
                DataTable empresas = SqlHelper.ExecuteDatatable("SELECT Status, ProgressPorcentage, Result FROM dbSchedulingCompanies ORDER BY CompanyId", Cadena(Sistema));
                // Rows are ordered by CompanyId, so row 0 is company 1: status 2, 100 percent and
                // "Ok".
                Assert.Equal(new object[] { 2, 100, "Ok" }, new[] { Convert.ToInt32(empresas.Rows[0]["Status"]), Convert.ToInt32(empresas.Rows[0]["ProgressPorcentage"]), empresas.Rows[0]["Result"] });
                Assert.Equal(3, Convert.ToInt32(empresas.Rows[1]["Status"]));
                Assert.StartsWith("Error no identificado", (string)empresas.Rows[1]["Result"]);
                // The PDF is stored under DOCUMENTOS, then the scheduling key, then the company
                // RFC.
                Assert.True(File.Exists(Path.Combine(Programa, "DOCUMENTOS", "OPN1", "EKU9003173C9", "OPINION_CUMPLIMIENTO.pdf")));
                Assert.True(File.Exists(marca), "la marca de la ejecución manual sólo se borra si todo terminó");
                // At least one .eml must contain the summary text; Directory.GetFiles throws if
                // the mail folder does not exist.
                Assert.Contains(Directory.GetFiles(correos, "*.eml").Select(File.ReadAllText), x => x.Contains("Resumen de los errores de las descargas de documentos."));
            }
            finally
            {
                // Resets the process-wide setting and removes the marker even when an assertion
                // fails.
                Settings.Default["NotificationReceivers"] = "";
                File.Delete(marca);
            }
        }

        [Fact]
        public void CentroDeDescargas_DocumentoSinEmpresasGuardaSuError()
        {
            // No dbSchedulingCompanies rows are inserted for this document.
            Sql(Sistema, "INSERT INTO dbSchedulingDocument (DocumentKey, SchedulingKey, ExecutionDate, ExecutionType) VALUES ('OPINION_CUMPLIMIENTO', 'OPN2', '"
                + DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss") + "', 0)");

            DataRow documento = Monitorear(Sistema, "SELECT * FROM dbSchedulingDocument WHERE Result IS NOT NULL");

            Assert.NotNull(documento);
            // Status and DownloadStatus 3, 0 percent, and the no-companies message as Result.
            Assert.Equal(new object[] { 3, 3, 0, "No se seleccionaron las compañías para la descarga de documentos." }, new[] { Convert.ToInt32(documento["Status"]),
                Convert.ToInt32(documento["DownloadStatus"]), Convert.ToInt32(documento["ProgressPorcentage"]), documento["Result"] });
        }

        [Fact]
        public void ModuloANDG_RechazaParametrosQueNoLeeYUsuarioDesconocido()
        {
            // Loads LORVAVEX.dll directly under the key ANDG, without starting the monitor.
            CLS_AssemblyManager modulo = new CLS_AssemblyManager();
            modulo.LoadAssembly("ANDG", Path.Combine(Programa, "LORVAVEX.dll"));
            try
            {
                // Each case is the command text and the expected start of the Description: a
                // missing last value or an X in place of D gives invalid parameters, "otra" fails
                // the password check, project 9 is unknown and SOL does not exist in project 1.
                foreach (string[] caso in new[] {
                    new[] { "JPR clave ANDG SOL D", "Parámetros no válidos" },
                    new[] { "JPR clave ANDG SOL X 1", "Parámetros no válidos" },
                    new[] { "JPR otra ANDG SOL D 1", "Usuario o contraseña no válidos [JPR]" },
                    new[] { "JPR clave ANDG SOL D 9", "No se encontró el proyecto 9" },
                    new[] { "JPR clave ANDG SOL D 1", "No se encontró la solicitud SOL en el proyecto 1" } })
                {
                    // ExecuteOption returns an object that is cast to the response type.
                    CLS_ServerZeroClient.Response respuesta = (CLS_ServerZeroClient.Response)modulo.ExecuteOption("SOL", caso[0]);
                    Assert.False(respuesta.OK, caso[0]);
                    Assert.StartsWith(caso[1], respuesta.Description);
                }
            }
            finally
            {
                // Unloads the module even when an assertion fails.
                modulo.UnloadAssembly();
            }
        }
    }
}
