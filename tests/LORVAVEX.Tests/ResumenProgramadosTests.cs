/*
 * Checks the scheduled-document summary pass against a local SQL Server, a mail drop folder and a
 * Python web API server. The constructor writes encrypted configuration files into the program
 * folder and builds fresh system and eBook databases, named per test instance. It also points the
 * global configuration at them and shortens the monitor's sleep settings. Documento and Solicitud
 * seed a scheduled document, its company and its user requests. Pasada runs one summary pass on
 * project 1, or a test starts the whole monitor instead. The tests then read back the status,
 * progress and Information text written to dbSchedulingDocument and dbSchedulingCompanies, plus
 * the mail or web request that was produced.
 */
using AZCopyStorage.ConfigBlob.Common;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.DataAccess;
using Newtonsoft.Json.Linq;
using SATProcessCore.BusinessLayer.Configuration.Service;
using SATProcessCore.BusinessLayer.Service;
using SATProcessCore.EntityObjects.Configuration.Service;
using SATProcessCore.EntityObjects.Permissions;
using SATProcessCore.Global;
using SATProcessCore.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace LORVAVEX.Tests
{
    /// <summary>
    /// Resumen de los documentos programados (VerifyScheduledUserRequests) con el sustituto de SQL Server
    /// (127.0.0.1,14330), el de SMTP y el de la API web; el proyecto 1 del usuario JPR es la única empresa.
    /// </summary>
    public class ResumenProgramadosTests : IDisposable
    {
        /// <summary>
        /// Host and port of the SQL Server that both the encrypted configuration files and the
        /// helper connection strings point at.
        /// </summary>
        private const string Servidor = "127.0.0.1,14330";
        /// <summary>
        /// The test output folder doubles as the program folder, because the configuration readers
        /// and the monitor are given this path.
        /// </summary>
        private static readonly string Programa = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Files that Dispose deletes after each test; the last name comes from settings, so a
        /// changed setting changes which file is removed.
        /// </summary>
        private static readonly string[] Archivos = { "Lorvavex.sys", "Projects.sys", "Permisos.cfg", Settings.Default.ServiceConfigurationFileName };
        /// <summary>
        /// Root of the folder where sent mail lands; Correo reads its "mail" subfolder, and the
        /// temp path is used when TEST_DATA_DIR is unset.
        /// </summary>
        private static readonly string Datos = Environment.GetEnvironmentVariable("TEST_DATA_DIR") ?? Path.GetTempPath();
        /// <summary>
        /// Unique per instance, and xUnit builds a new instance for every test, so each test gets
        /// its own system and eBook databases.
        /// </summary>
        private readonly string Sistema = "ResSys_" + Guid.NewGuid().ToString("N");
        private readonly string Ebook = "ResEbook_" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// Short unique SchedulingKey ("RES-" plus 8 hex characters); Correo finds this test's mail
        /// by looking for it in the raw message, and the export test checks it in the request body.
        /// </summary>
        private readonly string Clave = "RES-" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public ResumenProgramadosTests()
        {
            // Rows of key/value pairs: the system connection and the password connection both
            // target this test's Sistema database with the same credentials.
            string[,] llaves = { { "Server", Servidor }, { "Username", "sa" }, { "Password", "sa" }, { "DbSystem", Sistema },
                                 { "ServerPassword", Servidor }, { "UsernamePassword", "sa" }, { "PasswordPassword", "sa" }, { "DbPassword", Sistema } };
            // One add element per row of the 2D array (GetLength(0) is 8); every value is
            // AES-encrypted, so the files hold no plain connection data.
            File.WriteAllText(Path.Combine(Programa, "Lorvavex.sys"), new XElement("configuration", Enumerable.Range(0, llaves.GetLength(0))
                .Select(i => new XElement("add", new XAttribute("key", llaves[i, 0]), new XAttribute("value", AESHelper.Encrypt(llaves[i, 1]))))).ToString());
            // Flat list alternating element name and value: 12 items give 6 elements, pair i being
            // campos[2i] and campos[2i+1], for example ProjectId and "1".
            string[] campos = { "ProjectId", "1", "ProjectName", "Empresa 1", "EbookServer", Servidor, "EbookUser", "sa", "EbookPassword", "sa", "EbookDatabase", Ebook };
            File.WriteAllText(Path.Combine(Programa, "Projects.sys"), new XElement("projects", new XElement("project",
                Enumerable.Range(0, campos.Length / 2).Select(i => new XElement(campos[2 * i], AESHelper.Encrypt(campos[2 * i + 1]))))).ToString());
            // Grants user JPR only project 1, which is the single company every document here
            // uses.
            File.WriteAllText(Path.Combine(Programa, "Permisos.cfg"), "<Permisos><Usuario Iniciales=\"JPR\"><Proyecto Id=\"1\"/></Usuario></Permisos>");
            // Saves the service configuration with JPR as user initials before the global
            // configuration is built below.
            new CLS_Configuration_BAL().SaveToFile(new CLS_Configuration_Info { MinetraUserInitials = "JPR" }, null);

            // Built only after the files above exist, since it is created from the program folder
            // that holds them.
            GLOBAL.CONFIG = new CLS_Config99("Lorvavex", Programa);
            GLOBAL.CONFIG.Read();
            foreach (string script in new[] { "dbTABPASS", "dbSolicitudUsuario", "dbScheduledDocumentLog", "dbSchedulingDocument" })
                Sql(Sistema, File.ReadAllText(Path.Combine(Programa, "sql", script + ".sql")));
            foreach (string script in new[] { "ebook", "gMaestraSAT", "dbSolicitudSAT", "dbSatCfdiDiario", "dbCuadresDiarios", "dbControlSolicitud" })
                Sql(Ebook, File.ReadAllText(Path.Combine(Programa, "sql", script + ".sql")));
            // A 200 setting on each loop pause keeps the monitor cycling quickly, so the polls
            // below see results well inside their 60 second limit.
            Settings.Default["RequestMonitorSleepTime"] = 200;
            Settings.Default["IntegritySleepTime"] = 200;
            Settings.Default["ScheduledDocumentStatusSleepTime"] = 200;
            Settings.Default["CanceledVerificationSleepTime"] = 200;
            // Gives the summary a mail receiver so completion and error notices are written;
            // Dispose empties it again because settings outlive the test.
            Settings.Default["NotificationReceivers"] = "contador@lorvavex.test";
        }

        public void Dispose()
        {
            // Settings are process-wide, so the receiver is cleared before the next test class
            // runs; the per-test databases are not touched here.
            Settings.Default["NotificationReceivers"] = "";
            foreach (string archivo in Archivos)
                File.Delete(Path.Combine(Programa, archivo));
        }

        /// <summary>
        /// Every helper connects as sa to the same server and varies only the database name.
        /// </summary>
        private static string Cadena(string baseDatos) => SqlHelper.BuildSQLConnectionString(Servidor, "sa", "sa", baseDatos);

        private static void Sql(string baseDatos, string sql) => SqlHelper.ExecuteNonQuery(sql, Cadena(baseDatos));

        /// <summary>
        /// Returns the first row, or null when the query returns nothing; that null is the signal
        /// Esperar keeps polling on.
        /// </summary>
        private DataRow Fila(string sql) => SqlHelper.ExecuteDatatable(sql, Cadena(Sistema)).Rows.Cast<DataRow>().FirstOrDefault();

        /// <summary>
        /// Polls every 300 ms until the query returns non-null or 60 s pass, then returns the last
        /// value, which is null on timeout; callers therefore assert NotNull. A row that appears
        /// after about 0.5 s is returned on the third call.
        /// </summary>
        private static T Esperar<T>(Func<T> consulta) where T : class
        {
            Stopwatch reloj = Stopwatch.StartNew();
            T valor;
            while ((valor = consulta()) == null && reloj.Elapsed < TimeSpan.FromSeconds(60))
                Thread.Sleep(300);
            return valor;
        }

        /// <summary>
        /// Documento programado (Id en orden de alta) con la empresa del proyecto 1 si Empresa.
        /// </summary>
        private void Documento(string estatus = "0", int reprograma = 0, bool empresa = true)
        {
            // Status and RescheduledDocumentId are pasted in as raw SQL numbers; on a fresh
            // database the first call gets Id 1 and the second Id 2, which the tests query
            // directly.
            Sql(Sistema, "INSERT INTO dbSchedulingDocument (DocumentKey, SchedulingKey, ExecutionDate, Status, RescheduledDocumentId) VALUES ('CD_CFDI', '"
                + Clave + "', '2024-02-01', " + estatus + ", " + reprograma + ")");
            // The company attaches to MAX(Id), so it must run right after the insert above; with
            // empresa false the document has no company row, as in the rescheduled copy, whose
            // company the pass must fill in.
            if (empresa)
                Sql(Sistema, "INSERT INTO dbSchedulingCompanies (SchedulingDocumentId, CompanyId, Rfc) SELECT MAX(Id), 1, 'EKU9003173C9' FROM dbSchedulingDocument");
        }

        /// <summary>
        /// Solicitud programada del proyecto 1 hecha hoy: estatus, estatus interno y porcentaje de descarga.
        /// </summary>
        private void Solicitud(string id, int documento, int estatus, int interno, int porcentaje, string mensaje = null)
        {
            // TotalComprobantes becomes 1 when porcentaje is positive, otherwise 0, and a null
            // mensaje becomes SQL NULL; Solicitud("B", 1, 7, 0, 0) stores EstatusSolicitud 7,
            // PorcentajeDescarga 0, TotalComprobantes 0 and Mensaje NULL.
            Sql(Sistema, string.Format(@"INSERT INTO dbSolicitudUsuario (IdInterno, Usuario, IdProject, FechaInicial, FechaFinal, EstatusSolicitud, EstatusInterno,
                PorcentajeDescarga, TotalComprobantes, IsScheduled, ScheduledDocumentID, Mensaje) VALUES ('{0}', 'JPR', 1, '2024-01-01', '2024-01-31', {1}, {2}, {3}, {4}, 1, {5}, {6})",
                id, estatus, interno, porcentaje, porcentaje > 0 ? 1 : 0, documento, mensaje == null ? "NULL" : "'" + mensaje + "'"));
        }

        /// <summary>
        /// Una pasada del resumen como la lanza el despachador, sobre el proyecto 1.
        /// </summary>
        private void Pasada()
        {
            // Replaces the monitored projects with project 1 alone, pointing at this test's eBook
            // database, so the pass sees only this test's data.
            CLS_ServiceSettings.ProjectsMonitored = new Dictionary<int, ProjectSettings> { { 1, new ProjectSettings(new Project { Id = 1, EbookConnectionString = Cadena(Ebook) }) } };
            // The method is a non-public instance member, so it is reached by reflection on a new
            // monitor; any exception it throws arrives wrapped in TargetInvocationException.
            typeof(CLS_MonitorSolicitudesSat_BAL).GetMethod("VerifyScheduledUserRequests", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new CLS_MonitorSolicitudesSat_BAL(), null);
        }

        /// <summary>
        /// El correo cuyo asunto lleva la clave del documento y cuyo cuerpo (base64) lleva el texto.
        /// </summary>
        private string Correo(string texto) => Esperar(() => Directory.GetFiles(Path.Combine(Datos, "mail"), "*.eml").Select(File.ReadAllText)
            .Where(x => x.Contains(Clave)).Select(x => Encoding.UTF8.GetString(Convert.FromBase64String(x.Substring(x.IndexOf("\r\n\r\n") + 4).Trim())))
            .FirstOrDefault(x => x.Contains(texto)));

        /// <summary>
        /// Unlike the other tests, this one starts the whole monitor, so the summary runs from its
        /// own loop rather than from Pasada.
        /// </summary>
        [Fact]
        public void DocumentoConSusSolicitudesCompletadas_TerminaAl100PorElDespachador()
        {
            // One document with two requests that are already finished (status 2, internal status
            // 5, 100 %).
            Documento();
            Solicitud("C1", 1, 2, 5, 100);
            Solicitud("C2", 1, 2, 5, 100);

            CLS_MonitorSolicitudesSat_BAL monitor = new CLS_MonitorSolicitudesSat_BAL() { pathinstaltionService = Programa };
            monitor.Start();
            DataRow documento;
            try
            {
                // Waits for the monitor to mark the document finished; finally stops the monitor
                // even when the wait times out.
                documento = Esperar(() => Fila("SELECT * FROM dbSchedulingDocument WHERE Status = 2"));
            }
            finally
            {
                monitor.Stop();
            }

            Assert.NotNull(documento);
            // The three numeric columns go through Convert.ToInt32 so that database integer or
            // boolean types compare equal to plain ints; Information is appended unchanged.
            Assert.Equal(new object[] { 2, 2, 100, "Descarga completada correctamente." },
                new[] { documento["DownloadStatus"], documento["VerificationStatus"], documento["ProgressPorcentage"] }.Select(Convert.ToInt32).Cast<object>().Concat(new[] { documento["Information"] }));
            DataRow empresa = Fila("SELECT * FROM dbSchedulingCompanies");
            // The company row must agree with the document: finished, 100 %, and an Information
            // text counting 2 of 2 downloads.
            Assert.Equal(new[] { 2, 2, 2, 100 }, new[] { empresa["Status"], empresa["DownloadStatus"], empresa["VerificationStatus"], empresa["ProgressPorcentage"] }.Select(Convert.ToInt32));
            Assert.Equal("2 de 2 descarga(s) completada(s) correctamente.", empresa["Information"]);
            Assert.NotEqual(DBNull.Value, empresa["EndDate"]);
        }

        /// <summary>
        /// Document 1 has one finished and one rescheduled request; document 2 is its rescheduled
        /// copy, linked through RescheduledDocumentId 1 and created without a company.
        /// </summary>
        [Fact]
        public void DocumentoEnParteReagendado_SeReprogramaUnaVezYAlTerminarAvisa()
        {
            Documento();
            Documento(reprograma: 1, empresa: false);
            Solicitud("A", 1, 2, 5, 100);
            // Request B has status 7 and 0 %, which is the rescheduled case the pass must turn
            // into a child request on document 2.
            Solicitud("B", 1, 7, 0, 0);

            Pasada();

            DataRow original = Fila("SELECT * FROM dbSchedulingDocument WHERE Id = 1");
            // Status 4 for both columns and 50 %, matching the mean of request A at 100 and
            // request B at 0.
            Assert.Equal(new[] { 4, 4, 50 }, new[] { original["Status"], original["DownloadStatus"], original["ProgressPorcentage"] }.Select(Convert.ToInt32));
            Assert.Equal("Se reagendaron 1 de 2 descarga(s).", Fila("SELECT Information FROM dbSchedulingCompanies WHERE SchedulingDocumentId = 1")["Information"]);
            // The pass copies the company of document 1 onto the rescheduled document 2.
            Assert.Equal("EKU9003173C9", Fila("SELECT Rfc FROM dbSchedulingCompanies WHERE SchedulingDocumentId = 2 AND CompanyId = 1")["Rfc"]);
            DataRow hija = Fila("SELECT * FROM dbSolicitudUsuario WHERE ParentUserRequest = 'B'");
            // The child of B belongs to document 2, starts at status 0, is scheduled and keeps B's
            // start date.
            Assert.Equal(new object[] { 2, 0, 1, "2024-01-01" }, new[] { hija["ScheduledDocumentID"], hija["EstatusSolicitud"], hija["IsScheduled"] }.Select(Convert.ToInt32).Cast<object>()
                .Concat(new[] { Convert.ToDateTime(hija["FechaInicial"]).ToString("yyyy-MM-dd") }));

            // El flujo completa la hija y, con ella, la reagendada (CompleteParentRequest).
            Sql(Sistema, "UPDATE dbSolicitudUsuario SET EstatusSolicitud = 2, EstatusInterno = 5, PorcentajeDescarga = 100, TotalComprobantes = 1 WHERE IdInterno = 'B' OR ParentUserRequest = 'B'");
            // Second pass, after both B and its child are finished by hand.
            Pasada();

            // Still a single child, so the second pass did not reschedule B again.
            Assert.Single(SqlHelper.ExecuteDatatable("SELECT * FROM dbSolicitudUsuario WHERE ParentUserRequest = 'B'", Cadena(Sistema)).Rows);
            // Both the original and the rescheduled document end at status 2, and a mail about the
            // rescheduled download of document 1 is expected.
            Assert.Equal(new[] { 2, 2 }, SqlHelper.ExecuteDatatable("SELECT Status FROM dbSchedulingDocument ORDER BY Id", Cadena(Sistema)).Rows.Cast<DataRow>().Select(x => Convert.ToInt32(x["Status"])));
            Assert.NotNull(Correo("La descarga reprogramada del documento 1 terminó correctamente."));
        }

        /// <summary>
        /// A pass that finds nothing new must not rewrite the document; the Manual column serves as
        /// a marker to detect a write.
        /// </summary>
        [Fact]
        public void DocumentoSinCambios_NoSeGuarda()
        {
            Documento();
            // One in-progress request at 40 % (status 1, internal status 3) gives a company at
            // status 1 and 40 %.
            Solicitud("P1", 1, 1, 3, 40);
            Pasada();
            DataRow primera = Fila("SELECT * FROM dbSchedulingCompanies");
            Assert.Equal(new object[] { 1, 40, "1 de 1 descarga(s) en proceso." }, new object[] { Convert.ToInt32(primera["Status"]), Convert.ToInt32(primera["ProgressPorcentage"]), primera["Information"] });

            // Manual = 5 se lee como verdadero y se guardaría como 1: el renglón dice si el documento se guardó.
            Sql(Sistema, "UPDATE dbSchedulingDocument SET Manual = 5");
            // Nothing changed since the first pass, so this pass should leave the row alone.
            Pasada();

            // Manual still reading 5 shows that the second pass did not save the document.
            Assert.Equal(5, Convert.ToInt32(Fila("SELECT Manual + 0 AS Manual FROM dbSchedulingDocument")["Manual"]));
        }

        /// <summary>
        /// Una solicitud en proceso sin CFDI cuyo texto de avance no trae "n%" (vacío, que el sustituto lee como NULL, u otro
        /// texto) cuenta 0 y el documento se guarda.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("Descargando")]
        public void AvanceSinPorcentaje_CuentaCero(string avance)
        {
            // An in-progress request with 0 % and no CFDI, whose progress text is then overwritten
            // with the theory's value.
            Documento();
            Solicitud("P1", 1, 1, 3, 0);
            // The value is pasted into the SQL as text, so the empty case stores an empty string.
            Sql(Sistema, "UPDATE dbSolicitudUsuario SET GlobalPercentage = '" + avance + "'");

            Pasada();

            DataRow empresa = Fila("SELECT * FROM dbSchedulingCompanies");
            // Progress 0 and the "in process" text show that an unparsable progress counts as zero
            // and the company is still saved.
            Assert.Equal(new object[] { 1, 0, "1 de 1 descarga(s) en proceso." }, new object[] { Convert.ToInt32(empresa["Status"]), Convert.ToInt32(empresa["ProgressPorcentage"]), empresa["Information"] });
        }

        [Fact]
        public void DocumentoConErrores_SeExportaAlServicioWebYAvisaLaVerificacionIncorrecta()
        {
            // El API web (stubs/webapi) en un puerto libre, con sus pedidos en una carpeta propia.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            // Binding to port 0 makes the OS pick a free port, which is read and released so the
            // Python server can bind it.
            libre.Start();
            int puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            // Each test's server stores its requests in its own folder under Datos, named with the
            // key, so the single-request check reads only this test's exports.
            string pedidos = Path.Combine(Datos, "webapi-" + Clave);
            // Walks five levels up from the output folder to reach the folder that holds
            // stubs/webapi.
            string raiz = Path.GetFullPath(Path.Combine(Programa, "..", "..", "..", "..", ".."));
            Process api = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" --port {1} --store \"{2}\"",
                Path.Combine(raiz, "stubs", "webapi", "webapi_server.py"), puerto, pedidos)) { UseShellExecute = false, RedirectStandardOutput = true });
            // Points the export at the local server; finally kills it and puts back the fixed URL,
            // since settings are shared across tests.
            Settings.Default["ScheduledDocumentWSURL"] = "http://127.0.0.1:" + puerto + "/api/ScheduledDocuments";
            try
            {
                DocumentoConErrores(pedidos);
            }
            finally
            {
                api.Kill();
                Settings.Default["ScheduledDocumentWSURL"] = "http://127.0.0.1:8098/api/ScheduledDocuments";
            }
        }

        private void DocumentoConErrores(string pedidos)
        {
            // Status 3 marks the document as having errors before the pass runs.
            Documento(estatus: "3");
            // Template fields for document 1, whose FechaFinal is expected later in the body of
            // the exported request.
            Sql(Sistema, "INSERT INTO dbDownloadCenterTemplateFields (IdDocumentoProgramado, FechaInicial, FechaFinal, TipoComprobante) VALUES (1, '2024-01-01', '2024-01-31', '0')");
            Solicitud("OK1", 1, 2, 5, 100);
            // One finished request and one failed request (status 3, internal status 4) whose
            // message should end up as the company's Information.
            Solicitud("ERR1", 1, 3, 4, 0, "No se pudieron descargar 3 CFDI(s)");

            Pasada();

            // The export is polled through SentToWS rather than assumed finished when Pasada
            // returns.
            Assert.NotNull(Esperar(() => Fila("SELECT * FROM dbSchedulingDocument WHERE SentToWS = 1")));
            DataRow empresa = Fila("SELECT * FROM dbSchedulingCompanies");
            // Company status 3 with the failed request's message, not a count of downloads.
            Assert.Equal(new object[] { 3, "No se pudieron descargar 3 CFDI(s)" }, new[] { Convert.ToInt32(empresa["Status"]), empresa["Information"] });
            // Sent = 1 records that the notice went out; the mail body must carry the same error
            // text.
            Assert.Equal(1, Convert.ToInt32(Fila("SELECT Sent FROM dbSchedulingDocument")["Sent"]));
            Assert.NotNull(Correo("No se pudieron descargar 3 CFDI(s)"));
            // Single fails unless exactly one request was stored, so a repeated export would fail
            // the test.
            JObject pedido = JObject.Parse(File.ReadAllText(Directory.GetFiles(pedidos, "*.json").Single()));
            Assert.Equal("/api/ScheduledDocuments", (string)pedido["Ruta"]);
            // The body nests Document (Id, key, companies) and TemplateFields; FechaFinal is
            // compared as a date only.
            Assert.Equal(new object[] { 1, Clave, 3, "No se pudieron descargar 3 CFDI(s)", "2024-01-31" }, new object[] { (int)pedido["Cuerpo"]["Document"]["Id"],
                (string)pedido["Cuerpo"]["Document"]["SchedulingKey"], (int)pedido["Cuerpo"]["Document"]["Companies"][0]["Status"],
                (string)pedido["Cuerpo"]["Document"]["Companies"][0]["Information"], ((DateTime)pedido["Cuerpo"]["TemplateFields"]["FechaFinal"]).ToString("yyyy-MM-dd") });
        }
    }
}
