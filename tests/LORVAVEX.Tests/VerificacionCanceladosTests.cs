/*
 * Tests the check of cancelled CFDI for scheduled documents, using one database as both system and
 * eBook store for project 2. The constructor seeds that database with a FIEL, a company and one
 * gMaestraSAT row per XML of the portal sample. It also copies the portal into a temp folder with
 * a list of cancelled UUIDs and points settings and environment at local Python servers. Tests
 * either start the monitor and poll the database, or call the verification classes directly. They
 * check gMaestraSAT marks, BitacoraCanceladosSAT rows, log steps, the program log and the mail or
 * web notice. Settings, globals, files and started processes are put back or removed in Dispose.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.Classes;
using LORVAVEX.PROCNASA.DataAccess;
using SATProcessCore.BusinessLayer.Configuration.Service;
using SATProcessCore.BusinessLayer.DownloadCenter;
using SATProcessCore.BusinessLayer.SATProcess;
using SATProcessCore.BusinessLayer.WebProcesses;
using SATProcessCore.BusinessLayer.WebScraping;
using SATProcessCore.DataLayer.SATProcess;
using SATProcessCore.EntityObjects.CLS_Notificacion;
using SATProcessCore.EntityObjects.Configuration.Service;
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.EntityObjects.Enums.DownloadCenter;
using SATProcessCore.EntityObjects.MissingInvoices;
using SATProcessCore.EntityObjects.Permissions;
using SATProcessCore.EntityObjects.SATProcess;
using SATProcessCore.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace LORVAVEX.Tests
{
    /// <summary>
    /// La verificación de cancelados de los documentos programados: una sola base (sistema y eBook del proyecto 2 de
    /// Projects.sys) en el sustituto de SQL Server, el servicio de descarga masiva (stubs/satws), el descargador del
    /// portal (stubs/php-downloader) y el API de avisos (stubs/webapi), con un portal en una carpeta temporal donde el
    /// CFDI ...D02 está cancelado.
    /// </summary>
    public class VerificacionCanceladosTests : IDisposable
    {
        private const string Servidor = "127.0.0.1,14330";
        private const string Rfc = "EKU9003173C9";
        /// <summary>
        /// The only UUID on the portal's cancelled list, so it is the one CFDI any successful check
        /// should mark.
        /// </summary>
        private const string Cancelado = "1B2E1A52-4D2C-4F4E-9C0B-0A1E2B3C4D02";
        private static readonly string Programa = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// The file that enables web notices; tests write it to enable them and delete it to force
        /// mail.
        /// </summary>
        private static readonly string Avisos = Path.Combine(Programa, "Temp", "WebNotifications.txt");
        private readonly CLS_Config99 Config = GLOBAL.CONFIG;
        /// <summary>
        /// The original bulk-download URL, restored in Dispose because the constructor replaces it.
        /// </summary>
        private readonly object Url = Settings.Default["SATDescargaMasivaURL"];
        /// <summary>
        /// Every started Python process, killed in Dispose if still running.
        /// </summary>
        private readonly List<Process> Sustitutos = new List<Process>();
        private readonly string Cs;
        /// <summary>
        /// Per-test temp folder holding the portal copy and the stored API requests.
        /// </summary>
        private readonly string Temporal = Path.Combine(Path.GetTempPath(), "cancelados-" + Guid.NewGuid().ToString("N"));

        public VerificacionCanceladosTests()
        {
            // The same suffix names the database and goes to EscribirProjectsSys, so both refer to
            // the same test.
            string sufijo = Guid.NewGuid().ToString("N");
            Cs = SqlHelper.BuildSQLConnectionString(Servidor, "sa", "sa", "eBookSur" + sufijo);
            foreach (string sql in new[] { "dbMAESTRA", "gMaestraSAT", "gMetadatosSAT", "gCompania", "SATFiel", "BitacoraCanceladosSAT", "dbLogVerificationCancelled", "dbSchedulingDocument" })
                SqlHelper.ExecuteNonQuery(File.ReadAllText(Path.Combine(Programa, "sql", sql + ".sql")), Cs);
            // The system connection is the eBook database itself, so scheduling tables and CFDI
            // tables share one database.
            GLOBAL.CONFIG = new CLS_Config99("Lorvavex", Programa) { SystemConnectionString = Cs };
            GLOBAL.gUsuario = new CLS_USUARIO { Iniciales = "JPR" };
            // The insert procedure for the cancelled log must exist before any check tries to
            // write to it.
            new CLS_BitacoraCanceladosSAT_DAL(Cs).CreateStoredProcedure_SP_INSERTINTO_BITACORACANCELADOS(Cs);
            PermisosTests.EscribirProjectsSys(Programa, false, sufijo);
            File.WriteAllText(Path.Combine(Programa, "Permisos.cfg"), "<Permisos><Usuario Iniciales=\"JPR\"><Proyecto Id=\"2\"/></Usuario></Permisos>");

            string fiel = Path.Combine(Raiz, "stubs", "php-downloader", "ejemplo", "fiel");
            // Certificate and key bytes are sent as parameters because they are binary, not text.
            Ejecutar("INSERT INTO SATFiel (NUM_DOC, ArchivoCer, ArchivoKey, ContrasenaFiel) VALUES (1, @Cer, @Key, 'x')",
                File.ReadAllBytes(Path.Combine(fiel, "certificado.cer")), File.ReadAllBytes(Path.Combine(fiel, "llave.key")));
            SqlHelper.ExecuteNonQuery("INSERT INTO gCompania (Rfc, RazonSocial) VALUES ('" + Rfc + "', 'EMISOR')", Cs);
            // UUID is each file name without its extension, and every row is dated 10 January
            // 2024, inside the checked January period.
            foreach (string xml in Directory.GetFiles(Path.Combine(Raiz, "stubs", "php-downloader", "portal", Rfc, "emitidos")))
                SqlHelper.ExecuteNonQuery(string.Format("INSERT INTO gMaestraSAT (UUIDSAT, RFCEmisorSAT, RFCReceptorSAT, FechaFacturacionSAT) VALUES ('{0}', '{1}', 'XAXX010101000', '2024-01-10')",
                    Path.GetFileNameWithoutExtension(xml), Rfc), Cs);

            // El portal: los XML de stubs/php-downloader/portal y la lista de cancelados.
            foreach (string archivo in Directory.GetFiles(Path.Combine(Raiz, "stubs", "php-downloader", "portal"), "*.xml", SearchOption.AllDirectories))
            {
                // Keeps the path from the RFC folder onward, so a file under portal/RFC/emitidos
                // lands in Temporal/portal/RFC/emitidos.
                string destino = Path.Combine(Temporal, "portal", archivo.Substring(archivo.IndexOf(Rfc)));
                Directory.CreateDirectory(Path.GetDirectoryName(destino));
                File.Copy(archivo, destino);
            }
            // One line per cancelled UUID with its cancellation time; the monitor test expects
            // that time in FechaCancelacionSAT.
            File.WriteAllText(Path.Combine(Temporal, "portal", Rfc, "cancelados.txt"), Cancelado + " 2024-02-01T10:00:00\n");
            // Child processes inherit this variable, so the portal downloader reads the temp copy.
            Environment.SetEnvironmentVariable("SAT_PORTAL_DIR", Path.Combine(Temporal, "portal"));
            // A free port that nothing listens on until ServicioDescargaMasiva starts the server,
            // so tests that skip it see the bulk service down.
            Settings.Default["SATDescargaMasivaURL"] = "http://127.0.0.1:" + PuertoLibre();
            foreach (string pausa in new[] { "CanceledVerificationSleepTime", "RequestMonitorSleepTime", "IntegritySleepTime", "ScheduledDocumentStatusSleepTime" })
                Settings.Default[pausa] = 200;
            // Zero start wait and short pauses let the monitor start checking right away.
            Settings.Default["CanceledVerificationStartWait"] = 0;
            // The portal downloader runs as a Python script in place of PHP.
            Settings.Default["PhpPath"] = "python3";
            Settings.Default["PhpScript"] = Path.Combine(Raiz, "stubs", "php-downloader", "descarga_cfdi.py");
        }

        public void Dispose()
        {
            foreach (Process p in Sustitutos.Where(x => !x.HasExited))
                p.Kill();
            foreach (string archivo in new[] { Path.Combine(Programa, "Projects.sys"), Path.Combine(Programa, "Permisos.cfg"), Avisos, new CLS_Configuration_BAL().FilePath })
                File.Delete(archivo);
            // Unsets the variable, since the environment is shared by the whole test process.
            Environment.SetEnvironmentVariable("SAT_PORTAL_DIR", null);
            Settings.Default["SATDescargaMasivaURL"] = Url;
            GLOBAL.CONFIG = Config;
            GLOBAL.gUsuario = null;
        }

        private static string Raiz
        {
            get
            {
                string raiz = Programa;
                // Same upward search as in ServicioTests: the first folder holding Enterprise.sln,
                // or a null-path exception if none does.
                while (!File.Exists(Path.Combine(raiz, "Enterprise.sln")))
                    raiz = Path.GetDirectoryName(raiz.TrimEnd('/', '\\'));
                return raiz;
            }
        }

        private static int PuertoLibre()
        {
            // Port 0 makes the OS pick a free port, which is read and released for a server to
            // bind.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int puerto = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return puerto;
        }

        /// <summary>
        /// Arranca el sustituto (python3 stubs/...) y espera a que abra su puerto.
        /// </summary>
        private void Sustituto(string script, int puerto, string argumentos)
        {
            // The script path is relative to stubs, and the extra arguments are appended after
            // --port.
            Sustitutos.Add(Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" --port {1} {2}", Path.Combine(Raiz, "stubs", script), puerto, argumentos))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            }));
            // Opening a TcpClient connects at once, so success means the server is listening;
            // refused connections are retried for up to 60 s.
            Assert.True(EsperarQue(() => { try { new TcpClient("127.0.0.1", puerto).Close(); return true; } catch (SocketException) { return false; } }));
        }

        private void ServicioDescargaMasiva()
        {
            // Reuses the port that the constructor wrote into the bulk-download URL, so the
            // service under test reaches this server.
            Sustituto(Path.Combine("satws", "satws_server.py"), new Uri((string)Settings.Default["SATDescargaMasivaURL"]).Port,
                "--en-proceso 0 --portal \"" + Path.Combine(Temporal, "portal") + "\"");
        }

        private static bool EsperarQue(Func<bool> condicion)
        {
            // At most 600 checks 100 ms apart, about 60 s, plus a final check that gives the
            // result.
            for (int i = 0; i < 600 && !condicion(); i++)
                Thread.Sleep(100);
            return condicion();
        }

        private void Ejecutar(string sql, params object[] valores)
        {
            using (var conexion = new System.Data.SqlClient.SqlConnection(Cs))
            using (var comando = new System.Data.SqlClient.SqlCommand(sql, conexion))
            {
                // Missing values become DBNull, so the same statement text works with fewer
                // arguments.
                comando.Parameters.AddWithValue("@Cer", valores.Length > 0 ? valores[0] : DBNull.Value);
                comando.Parameters.AddWithValue("@Key", valores.Length > 1 ? valores[1] : DBNull.Value);
                conexion.Open();
                comando.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Documento de verificación de cancelados de enero de 2024 (emitidos) para la empresa del proyecto 2.
        /// </summary>
        private CLS_SchedulingDocument_Info Documento(eDownloadBy metodo, DateTime ejecucion)
        {
            // A cancelled-check document for project 2's company, dated by the caller.
            var documento = new CLS_SchedulingDocument_Info
            {
                DocumentKey = "CD_CANCELADOS",
                SchedulingKey = "CANC-" + Guid.NewGuid().ToString("N"),
                ExecutionDate = ejecucion,
                Companies = new List<CLS_SchedulingCompanies_Info> { new CLS_SchedulingCompanies_Info { CompanyId = 2, Rfc = Rfc } }
            };
            // The save is expected to fill documento.Id, which the template row and all later
            // queries rely on.
            new CLS_StandardSchedulingDocument(new CLS_SchedulingDocument_BAL(), new CLS_SchedulingCompanies_BAL(), "").SaveSchedulingDocument(documento);
            // The template covers the whole of January 2024, type 0, and stores the download
            // method as its int value.
            SqlHelper.ExecuteNonQuery(string.Format("INSERT INTO dbDownloadCenterTemplateFields (IdDocumentoProgramado, FechaInicial, FechaFinal, TipoComprobante, MetodoDescarga) VALUES ({0}, '2024-01-01', '2024-01-31 23:59:59', '0', {1})",
                documento.Id, (int)metodo), Cs);
            return documento;
        }

        private int Valor(string sql)
        {
            // Convert.ToInt32 turns scalar results such as COUNT or bit columns into ints.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(sql, Cs));
        }

        private CLS_MonitorSolicitudesSat_BAL Monitor()
        {
            // The service configuration is written before Start, since the monitor reads it at
            // start.
            new CLS_Configuration_BAL().SaveToFile(new CLS_Configuration_Info { InstallationPath = Programa, MinetraUserInitials = "JPR", SourceData = 0 }, null);
            var monitor = new CLS_MonitorSolicitudesSat_BAL { pathinstaltionService = Programa };
            monitor.Start();
            return monitor;
        }

        [Fact]
        public void DocumentoProgramado_ServicioWeb_MarcaCanceladosRegistraBitacoraYAvisaAlApiWeb()
        {
            ServicioDescargaMasiva();
            int puertoApi = PuertoLibre();
            string pedidos = Path.Combine(Temporal, "pedidos");
            Sustituto(Path.Combine("webapi", "webapi_server.py"), puertoApi, "--store \"" + pedidos + "\"");
            Directory.CreateDirectory(Path.GetDirectoryName(Avisos));
            File.WriteAllText(Avisos, string.Format("[APIURL=http://127.0.0.1:{0}/api/notificaciones][Active=true][NotificationProjectID=7][NotificationID=CANCELADOS]", puertoApi));
            // Execution time two seconds in the past, so the document is due as soon as the
            // monitor starts.
            CLS_SchedulingDocument_Info documento = Documento(eDownloadBy.WebService, DateTime.Now.AddSeconds(-2));

            CLS_MonitorSolicitudesSat_BAL monitor = Monitor();
            try
            {
                // Sent = 1 is the last step of the flow, so polling for it waits out both the
                // check and the notice.
                Assert.True(EsperarQue(() => Valor("SELECT Sent FROM dbSchedulingDocument WHERE Id = " + documento.Id) == 1));
            }
            finally
            {
                monitor.Stop();
            }

            Assert.Equal((int)eStatus.FINISHED, Valor("SELECT Status FROM dbSchedulingDocument WHERE Id = " + documento.Id));
            Assert.Equal(100, Valor("SELECT ProgressPorcentage FROM dbSchedulingDocument WHERE Id = " + documento.Id));
            Assert.Equal(Cancelado, SqlHelper.ExecuteScalar("SELECT UUIDSAT FROM gMaestraSAT WHERE CanceladoSAT = 1", Cs));
            // The cancellation time comes from the portal's list as written in the constructor.
            Assert.Equal(new DateTime(2024, 2, 1, 10, 0, 0), Convert.ToDateTime(SqlHelper.ExecuteScalar("SELECT FechaCancelacionSAT FROM gMaestraSAT WHERE CanceladoSAT = 1", Cs)));
            // La bitácora de cancelados guarda el CFDI con el documento y ya avisado.
            DataTable bitacora = SqlHelper.ExecuteDatatable("SELECT UUID, SchedulingDocumentId, Sent FROM BitacoraCanceladosSAT", Cs);
            Assert.Equal(new object[] { Cancelado, documento.Id, true }, new object[] { bitacora.Rows[0]["UUID"], Convert.ToInt32(bitacora.Rows[0]["SchedulingDocumentId"]), Convert.ToBoolean(bitacora.Rows[0]["Sent"]) });
            // One row only, so the CFDI was logged once.
            Assert.Equal(1, bitacora.Rows.Count);
            Assert.Contains("Finalizando verificaciones de cancelados", SqlHelper.ExecuteDatatable("SELECT Step FROM dbLogVerificationCancelled WHERE SchedulingDocumentId = " + documento.Id, Cs)
                .Rows.Cast<DataRow>().Select(x => (string)x["Step"]));
            // One execution record under this key shows the automatic check ran once.
            Assert.Equal(1, Valor("SELECT COUNT(*) FROM dbBitacora WHERE Clave = 'VerificacionCanceladosAuto'"));
            // El aviso llegó al API con el resumen: un cancelado.
            string aviso = File.ReadAllText(Assert.Single(Directory.GetFiles(pedidos)));
            Assert.Contains("\"Code\": \"CANCELADOS\"", aviso);
            Assert.Contains("\"ProjectId\": 7", aviso);
            // The "\n    " matches the indented JSON the API server stores.
            Assert.Contains("\"Code\": \"cantidad\",\n    \"Value\": \"1\"", aviso);
        }

        /// <summary>
        /// ProcessVerificationsCanceled según el método de la plantilla, con el servicio de descarga masiva apagado:
        /// el recomendado cae al descargador del portal, sólo servicio web se queda en un aviso, sólo web scraping no
        /// lo intenta.
        /// </summary>
        [Theory]
        [InlineData(eDownloadBy.Recommended, true, "Reintentado verificación por PHP WebScrapping tipo comprobante:")]
        [InlineData(eDownloadBy.WebService, false, "Verificando cancelados por Web Service tipo comprobante:")]
        [InlineData(eDownloadBy.WebScraping, true, "Iniciando la verificación de cancelados por Web Scrapping tipo comprobante:")]
        public void MetodoDeDescarga_ElServicioWebFallaYElRecomendadoUsaElPortal(eDownloadBy metodo, bool marcado, string paso)
        {
            // Dated yesterday and called directly, without the monitor, with the bulk service
            // never started.
            CLS_SchedulingDocument_Info documento = Documento(metodo, DateTime.Now.AddDays(-1));
            var estandar = new CLS_StandardSchedulingDocument(new CLS_SchedulingDocument_BAL(), new CLS_SchedulingCompanies_BAL(), "");
            // Project 2 as the permission source reports it, giving the eBook connection the check
            // uses.
            Project proyecto = SATProcessCore.BusinessLayer.Permissions.CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance().GetProjectById(2);

            var resultado = new CLS_VerificarCancelados_BAL(proyecto.Id, proyecto.EbookConnectionString).ProcessVerificationsCanceled(proyecto, estandar,
                documento, documento.Companies[0], new CLS_DownloadCenterTemplateFields_BAL().GetEntityObjectByIdDocumentoProgramado(documento.Id));

            // The expected tuple is (1, 1) for every method, whether or not anything was marked.
            Assert.Equal((1, 1), resultado);
            Assert.Equal(marcado ? 1 : 0, Valor("SELECT COUNT(*) FROM gMaestraSAT WHERE CanceladoSAT = 1 AND UUIDSAT = '" + Cancelado + "'"));
            Assert.Equal(marcado ? 1 : 0, Valor("SELECT COUNT(*) FROM gMaestraSAT WHERE CanceladoSAT = 1"));
            // The cancelled log gets a row only when a CFDI was marked.
            Assert.Equal(marcado ? 1 : 0, Valor("SELECT COUNT(*) FROM BitacoraCanceladosSAT WHERE SchedulingDocumentId = " + documento.Id + " AND UUID = '" + Cancelado + "'"));
            DataTable pasos = SqlHelper.ExecuteDatatable("SELECT Step, Success FROM dbLogVerificationCancelled WHERE SchedulingDocumentId = " + documento.Id + " ORDER BY Id", Cs);
            Assert.Contains(pasos.Rows.Cast<DataRow>(), x => ((string)x["Step"]).StartsWith(paso));
            // A failed step is expected whenever the web service was tried, that is for every
            // method except web scraping.
            Assert.Equal(metodo != eDownloadBy.WebScraping, pasos.Rows.Cast<DataRow>().Any(x => !Convert.ToBoolean(x["Success"])));
        }

        /// <summary>
        /// Un periodo sin meses que verificar (su inicio es posterior a su fin) no planea verificaciones: la empresa y el
        /// documento terminan al 100 %.
        /// </summary>
        [Fact]
        public void SinVerificacionesPlaneadas_TerminaAl100()
        {
            CLS_SchedulingDocument_Info documento = Documento(eDownloadBy.WebService, DateTime.Now.AddSeconds(-2));
            // A start of 1 February after the end of 31 January leaves no month to check.
            SqlHelper.ExecuteNonQuery("UPDATE dbDownloadCenterTemplateFields SET FechaInicial = '2024-02-01' WHERE IdDocumentoProgramado = " + documento.Id, Cs);
            CLS_MonitorSolicitudesSat_BAL monitor = Monitor();
            try
            {
                // Polls the document's progress only, since no CFDI work happens here.
                Assert.True(EsperarQue(() => Valor("SELECT COUNT(*) FROM dbSchedulingDocument WHERE ProgressPorcentage = 100 AND Id = " + documento.Id) == 1));
            }
            finally
            {
                monitor.Stop();
            }
            Assert.Equal((int)eStatus.FINISHED, Valor("SELECT Status FROM dbSchedulingDocument WHERE Id = " + documento.Id));
            Assert.Equal(100, Valor("SELECT ProgressPorcentage FROM dbSchedulingCompanies WHERE SchedulingDocumentId = " + documento.Id));
        }

        /// <summary>
        /// Sin avisos web (sin WebNotifications.txt) el resultado sale por correo con los cancelados nuevos, que quedan
        /// avisados.
        /// </summary>
        [Fact]
        public void AvisosWebApagados_ElAvisoSalePorCorreo()
        {
            ServicioDescargaMasiva();
            // Without the notices file the result has to go out by mail.
            File.Delete(Avisos);
            string buzon = Path.Combine(Environment.GetEnvironmentVariable("TEST_DATA_DIR") ?? Temporal, "mail");
            // Counts existing mail first, because the folder may already hold mail from other
            // tests.
            int antes = Directory.Exists(buzon) ? Directory.GetFiles(buzon).Length : 0;
            // A receiver must be set for the mail to be written; finally clears it.
            Settings.Default["NotificationReceivers"] = "contador@lorvavex.test";
            CLS_SchedulingDocument_Info documento = Documento(eDownloadBy.WebService, DateTime.Now.AddSeconds(-2));
            CLS_MonitorSolicitudesSat_BAL monitor = Monitor();
            try
            {
                Assert.True(EsperarQue(() => Valor("SELECT Sent FROM dbSchedulingDocument WHERE Id = " + documento.Id) == 1));
            }
            finally
            {
                monitor.Stop();
                Settings.Default["NotificationReceivers"] = "";
            }
            // Sent = 1 shows the mailed CFDI counts as notified.
            Assert.Equal(1, Valor("SELECT COUNT(*) FROM BitacoraCanceladosSAT WHERE Sent = 1 AND UUID = '" + Cancelado + "'"));
            Assert.True(Directory.GetFiles(buzon).Length > antes);
            // Este cuerpo va en base64 (UTF-8); el buzón tiene también los correos de otras pruebas.
            Assert.Contains(Directory.GetFiles(buzon).Select(x => File.ReadAllText(x).Split(new[] { "\r\n\r\n" }, 2, StringSplitOptions.None))
                .Where(x => x[0].Contains("Content-Transfer-Encoding: base64")),
                x => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(x[1].Replace("\r\n", "").Trim())).Contains(Cancelado + " emisor " + Rfc));
        }

        /// <summary>
        /// Un documento en proceso desde antes del arranque cuya empresa no registra pasos desde hace más de 45 minutos
        /// vuelve a por iniciar (hoy) con su bitácora reiniciada; uno con pasos recientes se deja correr.
        /// </summary>
        [Fact]
        public void DocumentoDetenido_VuelveAPorIniciar()
        {
            // Both documents are set in progress before the monitor starts, so both look like work
            // left over from an earlier run.
            CLS_SchedulingDocument_Info detenido = Documento(eDownloadBy.WebService, DateTime.Now.AddDays(-1));
            CLS_SchedulingDocument_Info vivo = Documento(eDownloadBy.WebService, DateTime.Now.AddDays(-1));
            SqlHelper.ExecuteNonQuery("UPDATE dbSchedulingDocument SET Status = 1 WHERE Id IN (" + detenido.Id + ", " + vivo.Id + ")", Cs);
            var bitacora = new LogVerificationCancelledBAL();
            bitacora.PushLog(vivo.Id, Rfc, LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_SolicitudUsuario_Info.Tipo_Comprobante.Emitidos,
                "Iniciando verificaciones de cancelados", true, "", SATProcessCore.EntityObjects.Enums.eLogType.Information, SATProcessCore.EntityObjects.Enums.eLogLevel.User);
            // The stuck document's only step is an hour old, past the 45 minute limit; the live
            // one gets a fresh step through PushLog.
            SqlHelper.ExecuteNonQuery("INSERT INTO dbLogVerificationCancelled (SchedulingDocumentId, Rfc, TipoComprobante, Step, Success, LogType, LogLevel, Fecha) VALUES ("
                + detenido.Id + ", '" + Rfc + "', 0, 'Iniciando', 1, 0, 0, '" + DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss") + "')", Cs);

            // Con menos de una hora para terminar el día el documento se da por fallido en lugar de reintentarse.
            bool reintenta = DateTime.Now.AddHours(1) <= DateTime.Today.AddDays(1).AddSeconds(-1);
            string reintentando = "SELECT COUNT(*) FROM dbLogVerificationCancelled WHERE Step = 'Reintentando verificación de cancelados' AND SchedulingDocumentId = " + detenido.Id;
            CLS_MonitorSolicitudesSat_BAL monitor = Monitor();
            try
            {
                // The poll waits for whichever outcome the time of day predicts.
                Assert.True(EsperarQue(() => reintenta ? Valor(reintentando) == 1 : Valor("SELECT Status FROM dbSchedulingDocument WHERE Id = " + detenido.Id) == (int)eStatus.DOWNLOAD_ERROR));
            }
            finally
            {
                monitor.Stop();
            }
            if (reintenta)
            {
                // Vuelve a por iniciar con fecha de hoy y la siguiente ronda lo lanza otra vez.
                Assert.Equal(DateTime.Today, Convert.ToDateTime(SqlHelper.ExecuteScalar("SELECT ExecutionDate FROM dbSchedulingDocument WHERE Id = " + detenido.Id, Cs)).Date);
                // Only the first two steps are compared, because a later round may add more.
                Assert.Equal(new[] { "Se detectaron intermitencias en el SAT", "Reintentando verificación de cancelados" },
                    SqlHelper.ExecuteDatatable("SELECT Step FROM dbLogVerificationCancelled WHERE SchedulingDocumentId = " + detenido.Id + " ORDER BY Id", Cs)
                        .Rows.Cast<DataRow>().Select(x => (string)x["Step"]).Take(2));
            }
            // The document with a recent step is left in progress.
            Assert.Equal((int)eStatus.INPROGRESS, Valor("SELECT Status FROM dbSchedulingDocument WHERE Id = " + vivo.Id));
        }

        /// <summary>
        /// El libro de cancelados: una entrada que nadie ha visto (VistoPor null) se inserta y se actualiza, y el
        /// procedimiento se instala en la base que se pide aunque no sea la del sistema.
        /// </summary>
        [Fact]
        public void BitacoraCancelados_EntradaSinVerYProcedimientoEnOtraBase()
        {
            var libro = new CLS_BitacoraCanceladosSAT_DAL(Cs);
            var entrada = new CLS_BitacoraCanceladosSAT_Info { RFCEmisor = Rfc, RFCReceptor = "XAXX010101000", TipoComprobante = "I", UUID = Cancelado, Total = 10,
                FechaEmision = new DateTime(2024, 1, 10), FechaTimbrado = new DateTime(2024, 1, 10), FechaCancelacion = new DateTime(2024, 2, 1), SchedulingDocumentId = 5 };
            // Insert returns the new ID, which Update and GetEntityObject then use.
            entrada.ID = libro.Insert(entrada);
            entrada.Sent = true;
            Assert.Equal(1, libro.Update(entrada));
            // VistoPor stays null through insert and update while Sent becomes true.
            Assert.Equal(new object[] { Cancelado, null, true }, new object[] { libro.GetEntityObject(entrada.ID).UUID, libro.GetEntityObject(entrada.ID).VistoPor, libro.GetEntityObject(entrada.ID).Sent });

            // A second database built from the same connection string with a different name,
            // holding only some of the tables.
            string otra = Cs.Replace("eBookSur", "eBookOtra");
            foreach (string sql in new[] { "dbMAESTRA", "gMaestraSAT", "gMetadatosSAT", "BitacoraCanceladosSAT" })
                SqlHelper.ExecuteNonQuery(File.ReadAllText(Path.Combine(Programa, "sql", sql + ".sql")), otra);
            new CLS_BitacoraCanceladosSAT_DAL(otra).CreateStoredProcedure_SP_INSERTINTO_BITACORACANCELADOS(otra);
            // The procedure is found in the other database, not only in the one the DAL was built
            // with.
            Assert.Equal(1, Convert.ToInt32(SqlHelper.ExecuteScalar("SELECT COUNT(*) FROM sys.procedures WHERE name = 'SP_INSERTINTO_BITACORACANCELADOS'", otra)));
        }

        /// <summary>
        /// La descarga por UUID que sólo revisa cancelados, de un CFDI recibido que no está cancelado: no marca nada y
        /// no falla.
        /// </summary>
        [Fact]
        public void DescargaPorUuid_SinCanceladosEnLosMetadatos_NoFalla()
        {
            Project proyecto = SATProcessCore.BusinessLayer.Permissions.CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance().GetProjectById(2);
            // A received UUID that is not on the cancelled list.
            var faltante = new CLS_MissingInvoice_Info { UUID = "1B2E1A52-4D2C-4F4E-9C0B-0A1E2B3C4D04" };
            // Bounds cover January 2024; the final true asks only for the cancellation check.
            int descargados = new CLS_PhpWebScraping_BAL(proyecto.Id, proyecto.EbookConnectionString).DownloadAndImportXmlByUUIDs(new List<CLS_MissingInvoice_Info> { faltante },
                new DateTime(2024, 1, 1), new DateTime(2024, 1, 31, 23, 59, 59), SATProcessCore.EntityObjects.Enums.SolicitudSAT.InvoiceType.Received, true);
            // Nothing downloaded and the item left unmarked, without an exception.
            Assert.Equal(0, descargados);
            Assert.False(faltante.Downloaded);
        }

        /// <summary>
        /// Con el servicio de descarga masiva apagado, el error de cada mes de la verificación manual y de la diaria
        /// queda en el registro del programa.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void VerificacionSinServicioWeb_ElErrorDelMesQuedaEnElRegistro(bool diaria)
        {
            // The program log file for today, under LOG in the program folder.
            string registro = Path.Combine(Programa, "LOG", DateTime.Now.ToString("yyyyMMdd") + ".txt");
            Func<int> errores = () =>
            {
                if (!File.Exists(registro)) return 0;
                // FileShare.ReadWrite allows reading while the program keeps the log open for
                // writing.
                using (var lector = new StreamReader(new FileStream(registro, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    return lector.ReadToEnd().Split('\n').Count(x => x.Contains("Verificar Emitidos Cancelados: ProjectId=2,"));
            };
            // Counts matching lines first, because the log holds lines from earlier tests run the
            // same day.
            int antes = errores();
            Project proyecto = SATProcessCore.BusinessLayer.Permissions.CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance().GetProjectById(2);
            var verificacion = new CLS_VerificarCancelados_BAL(proyecto.Id, proyecto.EbookConnectionString);
            if (diaria)
            {
                // The daily check takes its user and permission source from these static settings,
                // which stay set for later tests.
                SATProcessCore.Global.CLS_ServiceSettings.ServiceUserInitials = "JPR";
                SATProcessCore.Global.CLS_ServiceSettings.SourcePermissions = SATProcessCore.BusinessLayer.Permissions.CLS_ProjectPermissionFactory_BAL.eSourceData.ConfigFile;
                // Removes any CANCELADOS_2.exec left in the execution folder before the daily
                // check starts.
                File.Delete(Path.Combine(new ServerZeroCore.BusinessLayer.CLS_Execution_BAL().FolderPath, "CANCELADOS_2.exec"));
                verificacion.VerificarMetadatosCancelados(new CancellationTokenSource(), DateTime.Today);
            }
            else
                verificacion.RequestCanceledMetadata(new List<Project> { proyecto }, new DateTime(2024, 1, 1), new DateTime(2024, 1, 31, 23, 59, 59), new LORVAVEX.PROCNASA.BackgroundTask.CLS_BackgroundCallBack());
            // La diaria corre en su tarea: termina cuando deja su ejecución en la bitácora.
            Assert.True(EsperarQue(() => Valor("SELECT COUNT(*) FROM dbBitacora WHERE Clave = 'VerificacionCanceladosAuto'") == 1));
            // At least one new line means the month's error was written to the log.
            Assert.True(errores() > antes);
        }

        /// <summary>
        /// El aviso web: un proyecto del usuario que no está entre las empresas del documento también se avisa, y el
        /// contenido que se rehace en un reintento es el mismo.
        /// </summary>
        [Fact]
        public void AvisoWeb_ProyectoFueraDelDocumentoYReintento()
        {
            int puertoApi = PuertoLibre();
            string pedidos = Path.Combine(Temporal, "pedidos");
            Sustituto(Path.Combine("webapi", "webapi_server.py"), puertoApi, "--store \"" + pedidos + "\"");
            Directory.CreateDirectory(Path.GetDirectoryName(Avisos));
            File.WriteAllText(Avisos, string.Format("[APIURL=http://127.0.0.1:{0}/api/notificaciones][Active=true][NotificationProjectID=7][NotificationID=CANCELADOS]", puertoApi));
            // Dated tomorrow, so it is not yet due; the notice is sent directly here.
            CLS_SchedulingDocument_Info documento = Documento(eDownloadBy.WebService, DateTime.Now.AddDays(1));
            // A second project database, named "Norte", holding only the tables the notice reads.
            string norte = Cs.Replace("eBookSur", "eBookNorte");
            foreach (string sql in new[] { "dbMAESTRA", "BitacoraCanceladosSAT" })
                SqlHelper.ExecuteNonQuery(File.ReadAllText(Path.Combine(Programa, "sql", sql + ".sql")), norte);
            // The user now has projects 1 and 2, and only project 2's company is in the document.
            File.WriteAllText(Path.Combine(Programa, "Permisos.cfg"), "<Permisos><Usuario Iniciales=\"JPR\"><Proyecto Id=\"1\"/><Proyecto Id=\"2\"/></Usuario></Permisos>");
            // One unsent cancelled row per database, all tied to this document.
            foreach (string cs in new[] { Cs, norte })
                SqlHelper.ExecuteNonQuery("INSERT INTO BitacoraCanceladosSAT (RFCEmisor, RFCReceptor, UUID, Total, FechaEmision, SchedulingDocumentId, Sent) VALUES ('"
                    + Rfc + "', 'XAXX010101000', '" + Cancelado + "', 10, '2024-01-10', " + documento.Id + ", 0)", cs);

            // Result blocks until the send finishes; true means the notice was accepted.
            Assert.True(new CLS_WebNotifications_BAL().SendCancelledNotification(documento.Id).Result);
            string aviso = File.ReadAllText(Assert.Single(Directory.GetFiles(pedidos)));
            Assert.Contains("Norte", aviso);
            // The count of 2 is one row from each of the two databases.
            Assert.Contains("\"Code\": \"cantidad\",\n    \"Value\": \"2\"", aviso);
            // The other project's rows are marked sent as well.
            Assert.Equal(0, Convert.ToInt32(SqlHelper.ExecuteScalar("SELECT COUNT(*) FROM BitacoraCanceladosSAT WHERE Sent = 0", norte)));

            // Un reintento arma el contenido otra vez con el mismo resumen: sale la misma tabla (sin la hora).
            var anteriores = new List<CLS_UUIDCancelado_Info> { new CLS_UUIDCancelado_Info { UUID = Cancelado, RFCEmisor = Rfc, FechaEmision = new DateTime(2024, 1, 10) } };
            // A summary rebuilt by hand for project "Sur": one cancelled CFDI, counted under
            // earlier years because its emission date is not in the current year.
            var resumen = new List<CLS_ResumenCancelados_Info> { new CLS_ResumenCancelados_Info { Proyecto = "Sur", Total = "1", Datos = new List<CLS_InformacionCancelados_Info> {
                new CLS_InformacionCancelados_Info("Cancelados encontrados.", "1", anteriores),
                new CLS_InformacionCancelados_Info("Cancelados emitidos del ejercicio actual.", "0", new List<CLS_UUIDCancelado_Info>()),
                new CLS_InformacionCancelados_Info("Cancelados recibidos del ejercicio actual.", "0", new List<CLS_UUIDCancelado_Info>()),
                new CLS_InformacionCancelados_Info("Cancelados emitidos de ejercicios anteriores.", "1", anteriores),
                new CLS_InformacionCancelados_Info("Cancelados recibidos de ejercicios anteriores.", "0", new List<CLS_UUIDCancelado_Info>()) } } };
            var avisos = new CLS_WebNotifications_BAL();
            // Drops the first line of the content, so two builds at different times can be
            // compared.
            Func<string> tabla = () => string.Join("\n", avisos.GetNotificationContent(resumen).Split('\n').Skip(1));
            string primera = tabla();
            Assert.Contains("Ejercicio actual", primera);
            // Building twice from the same summary gives the same table.
            Assert.Equal(primera, tabla());
        }
    }
}
