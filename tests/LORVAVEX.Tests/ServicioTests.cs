/*
 * Tests service start-up through CLS_RequestManager, the fallback to an older configuration file,
 * loading the user from two user databases, and the socket server with a client. Helpers write
 * encrypted configuration files into the program folder and create user databases named with a
 * GUID. A Python ServerZero process is started, and its output lines are queued by an event
 * handler for Esperar to consume in order. The global configurations are captured when the
 * instance is built. Dispose restores them, deletes the written files and kills the ServerZero
 * process.
 */
using AZCopyStorage.ConfigBlob.Common;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.MonitorSAT;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.Classes;
using LORVAVEX.PROCNASA.DataAccess;
using SATProcessCore.BusinessLayer.Configuration.Service;
using SATProcessCore.EntityObjects.Configuration.Service;
using SATProcessCore.Global;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using static LORVAVEX.PROCNASA.BusinessLayer.CLS_ServerZeroClient;

namespace LORVAVEX.Tests
{
    /// <summary>
    /// El arranque del servicio por CLS_RequestManager con su configuración en la carpeta del programa (la de las
    /// pruebas), el sustituto de SQL Server (127.0.0.1,14330) y el de ServerZero (stubs/serverzero); el servidor de
    /// sockets con un cliente.
    /// </summary>
    public class ServicioTests : IDisposable
    {
        /// <summary>
        /// The same local SQL Server that the other test classes use.
        /// </summary>
        private const string Servidor = "127.0.0.1,14330";
        private static readonly string Programa = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Captured before any test replaces the globals, so Dispose can restore what other tests
        /// expect.
        /// </summary>
        private readonly CLS_Config99 Config = GLOBAL.CONFIG;
        private readonly CLS_Config99 ConfigCorp = GLOBAL.CONFIG_CORP;
        /// <summary>
        /// Stays null unless IniciarServerZero ran, which Dispose checks before killing it.
        /// </summary>
        private Process ServerZero;
        /// <summary>
        /// Filled from the process output thread and drained by Esperar; a line that does not match
        /// is discarded, not kept for later.
        /// </summary>
        private readonly BlockingCollection<string> Salida = new BlockingCollection<string>();

        public ServicioTests()
        {
            // Stop espera a los trabajos del monitor, que terminan con su pausa.
            foreach (string pausa in new[] { "CanceledVerificationSleepTime", "IntegritySleepTime", "ScheduledDocumentStatusSleepTime" })
                SATProcessCore.Properties.Settings.Default[pausa] = 200;
        }

        /// <summary>
        /// Deletes both the new configuration file and the older monitor file, so the fallback test
        /// starts with neither file present.
        /// </summary>
        public void Dispose()
        {
            foreach (string archivo in new[] { "Lorvavex.sys", "Projects.sys", "Permisos.cfg", new CLS_Configuration_BAL().FilePath, SATProcessCore.Properties.Settings.Default.MonitorConfigurationFileName })
                File.Delete(Path.Combine(Programa, archivo));
            GLOBAL.CONFIG = Config;
            GLOBAL.CONFIG_CORP = ConfigCorp;
            // Clears the user that LoadUser sets, so later tests do not inherit it.
            GLOBAL.gUsuario = null;
            if (ServerZero != null && !ServerZero.HasExited)
                ServerZero.Kill();
        }

        /// <summary>
        /// Alternating keys and values: Sys("Server", "x") gives one add element whose value is
        /// AES-encrypted; keys are inserted unescaped.
        /// </summary>
        private static string Sys(params string[] llavesValores)
        {
            return "<configuration>" + string.Concat(Enumerable.Range(0, llavesValores.Length / 2).Select(i =>
                string.Format("<add key=\"{0}\" value=\"{1}\"/>", llavesValores[2 * i], AESHelper.Encrypt(llavesValores[2 * i + 1])))) + "</configuration>";
        }

        /// <summary>
        /// Base nueva con la tabla de usuarios y un usuario; regresa su nombre.
        /// </summary>
        private static string BaseDeUsuarios(string prefijo, string iniciales, string clave)
        {
            // A fresh database per call, so the password and corporate user tables never share
            // rows.
            string nombre = prefijo + Guid.NewGuid().ToString("N");
            string cs = SqlHelper.BuildSQLConnectionString(Servidor, "sa", "sa", nombre);
            SqlHelper.ExecuteNonQuery(File.ReadAllText(Path.Combine(Programa, "sql", "dbTABPASS.sql")), cs);
            // Exactly one user row, with the given initials and password; a lookup of any other
            // initials finds nothing.
            SqlHelper.ExecuteNonQuery(string.Format("INSERT INTO dbTABPASS (INICPW, NOMBREPW, PASET) VALUES ('{0}', 'Usuario', '{1}')", iniciales, clave), cs);
            return nombre;
        }

        /// <summary>
        /// La carpeta del programa como la deja el asistente: Lorvavex.sys, la configuración del servicio, Projects.sys
        /// y Permisos.cfg (el usuario puede usar el proyecto 2).
        /// </summary>
        private static void CarpetaDelServicio(string iniciales, string basePass)
        {
            // The system database is named "SATProcess", and the password connection points at the
            // user database made for this test.
            File.WriteAllText(Path.Combine(Programa, "Lorvavex.sys"), Sys("Server", Servidor, "Username", "sa", "Password", "sa", "DbSystem", "SATProcess",
                "ServerPassword", Servidor, "UsernamePassword", "sa", "PasswordPassword", "sa", "DbPassword", basePass));
            PermisosTests.EscribirProjectsSys(Programa, false);
            // The user may use only project 2, so exactly one monitored project is expected after
            // start-up.
            File.WriteAllText(Path.Combine(Programa, "Permisos.cfg"), "<Permisos><Usuario Iniciales=\"" + iniciales + "\"><Proyecto Id=\"2\"/></Usuario></Permisos>");
            // SourceData 0 together with the installation path, saved before the manager reads it.
            new CLS_Configuration_BAL().SaveToFile(new CLS_Configuration_Info { InstallationPath = Programa, MinetraUserInitials = iniciales, SourceData = 0 }, null);
        }

        /// <summary>
        /// Arranca el sustituto de ServerZero en un puerto libre y regresa el puerto.
        /// </summary>
        private int IniciarServerZero()
        {
            // Climbs parent folders until Enterprise.sln is found; TrimEnd makes GetDirectoryName
            // drop the last segment instead of stopping at a trailing slash, and if no ancestor
            // has it the path eventually becomes null and Path.Combine throws.
            string raiz = Programa;
            while (!File.Exists(Path.Combine(raiz, "Enterprise.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd('/', '\\'));
            // -u keeps the Python output unbuffered so lines arrive as soon as they are printed;
            // --port 0 lets the server choose its port and print it.
            ServerZero = Process.Start(new ProcessStartInfo("python3", "-u \"" + Path.Combine(raiz, "stubs", "serverzero", "serverzero.py") + "\" --port 0")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            // A null Data marks the end of the stream and is skipped.
            ServerZero.OutputDataReceived += (s, e) => { if (e.Data != null) Salida.Add(e.Data); };
            // Reading starts only after the handler is attached, so no early line is lost.
            ServerZero.BeginOutputReadLine();
            // The port is the text after the last colon of the listening line; a line ending in
            // ":40123" gives 40123.
            return int.Parse(Esperar("ServerZero escuchando en ").Split(':').Last());
        }

        /// <summary>
        /// Siguiente renglón del sustituto que empieza así (espera hasta 20 s).
        /// </summary>
        private string Esperar(string inicio)
        {
            // One 20 s deadline covers all reads; the remaining time is recomputed on each try and
            // clamped to zero, so after the deadline TryTake returns false at once and the loop
            // ends.
            DateTime limite = DateTime.Now.AddSeconds(20);
            while (Salida.TryTake(out string renglon, limite - DateTime.Now > TimeSpan.Zero ? limite - DateTime.Now : TimeSpan.Zero))
            {
                if (renglon.StartsWith(inicio))
                    return renglon;
            }
            // Reached only on timeout; lines read in the meantime that did not match are already
            // gone.
            throw new Exception("ServerZero no escribió: " + inicio);
        }

        private static bool EsperarQue(Func<bool> condicion)
        {
            // At most 200 checks 50 ms apart, about 10 s, plus a final check whose result is
            // returned.
            for (int i = 0; i < 200 && !condicion(); i++)
                Thread.Sleep(50);
            return condicion();
        }

        [Fact]
        public void RequestManager_LeeLaConfiguracionCargaElUsuarioSeRegistraContestaStatusYSeDetiene()
        {
            CarpetaDelServicio("JPR", BaseDeUsuarios("Pass_", "JPR", "clave-jpr"));
            string alias = "PRUEBAS-" + Guid.NewGuid().ToString("N");
            // The login, alias and ServerZero address are static, so they are set before the
            // manager is created and stay set for later tests.
            CLS_RequestManager.UserLogin = "JPR";
            CLS_RequestManager.ServiceAlias = alias;
            CLS_RequestManager.ServerZeroHostName = "127.0.0.1";
            CLS_RequestManager.ServerZeroPort = IniciarServerZero();

            CLS_RequestManager manager = new CLS_RequestManager() { pathinstaltionService = Programa };
            // LoadUser reads JPR from the password database, filling the global user and the
            // static password checked next.
            manager.LoadUser();
            Assert.Equal(new[] { "JPR", "clave-jpr" }, new[] { GLOBAL.gUsuario.Login, CLS_RequestManager.UserPassword });
            manager.Start();
            try
            {
                // The registration line carries the unique alias, the service name and the module.
                Assert.Contains("alias=" + alias + " nombre=SATProcessService modulo=SATProcess", Esperar("REGISTRO "));
                Assert.Equal("SATProcess", GLOBAL.CONFIG.CLAVE_SISTEMA);
                Assert.Equal(GLOBAL.CONFIG.PassConnectionString, GLOBAL.CONFIG.CONN_STRING_PASS);
                // Proyectos del usuario según Permisos.cfg, con su base de Projects.sys.
                var proyecto = Assert.Single(CLS_ServiceSettings.ProjectsMonitored);
                Assert.Equal(2, proyecto.Key);
                Assert.Contains("eBookSur", proyecto.Value.EbookConnectionString);

                // Writing to the process's input makes ServerZero send a status request to the
                // service under this alias.
                ServerZero.StandardInput.WriteLine("status " + alias);
                ServerZero.StandardInput.Flush();
                Assert.Equal("RESPUESTA alias=" + alias + " OK=True Description=Servicio en ejecución Data=None", Esperar("RESPUESTA"));
            }
            finally
            {
                // Stop runs even if an assertion fails, so the manager never keeps running into
                // the next test.
                manager.Stop();
            }
            // Checked after Stop, because disconnecting is what makes ServerZero print this line.
            Assert.Contains("alias=" + alias, Esperar("DESCONEXION "));
        }

        /// <summary>
        /// Sin ServiceConfiguration.xml la configuración sale del MonitorSAT.xml del asistente anterior; con él, de éste.
        /// </summary>
        [Fact]
        public void Configuracion_SinLaDelAsistenteNuevoSeLeeDelMonitorSAT()
        {
            // Only the older monitor file exists here, so LoadFromFile has to map its fields onto
            // the new configuration type.
            var monitor = new MonitorSAT();
            monitor.Configuracion.Usuario = "JPR";
            monitor.Configuracion.TipoServicio = "PRUEBAS";
            monitor.Configuracion.Puerto = 8766;
            monitor.Configuracion.SourcePermissions = 1;
            monitor.Configuracion.HorasDeVida = 96;
            monitor.Configuracion.DescargasSimultaneas = 8;
            monitor.Configuracion.ExtraccionesSimultaneas = 5;
            monitor.Configuracion.ImportacionesSimultaneas = 4;
            monitor.Configuracion.RutaInstalacion = "/opt/SATProcessService";
            monitor.SaveToFile(Path.Combine(Programa, SATProcessCore.Properties.Settings.Default.MonitorConfigurationFileName));

            CLS_Configuration_Info leida = new CLS_Configuration_BAL().LoadFromFile();
            // The expected values map the older fields one to one, with service type "PRUEBAS"
            // read as 1.
            Assert.Equal(("JPR", 1, 8766, 1, 96), (leida.MinetraUserInitials, leida.ServiceType, leida.Port, leida.SourceData, leida.ExpirationHours));
            Assert.Equal((8, 5, 4, "/opt/SATProcessService"), (leida.ParallelDownloads, leida.ParallelExtractions, leida.ParallelImportations, leida.InstallationPath));

            // Once the new file exists, its port 8767 wins over the 8766 of the older file.
            new CLS_Configuration_BAL().SaveToFile(new CLS_Configuration_Info { Port = 8767 }, null);
            Assert.Equal(8767, new CLS_Configuration_BAL().LoadFromFile().Port);
        }

        [Fact]
        public void CargaDelUsuario_DeLaBaseDeContrasenasODeMinetraCorp_UnoDesconocidoDetieneElInicio()
        {
            CarpetaDelServicio("JPR", BaseDeUsuarios("Pass_", "JPR", "clave-jpr"));
            // A corporate folder of its own under temp, holding a MinetraCorp.sys whose database
            // has user ANA only.
            string corp = Path.Combine(Path.GetTempPath(), "corp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(corp);
            File.WriteAllText(Path.Combine(corp, "MinetraCorp.sys"), Sys("Server", Servidor, "Username", "sa", "Password", "sa", "DbSystem", BaseDeUsuarios("Corp_", "ANA", "clave-ana")));
            GLOBAL.CONFIG_CORP = new CLS_Config99("MinetraCorp", corp);
            CLS_RequestManager manager = new CLS_RequestManager();

            CLS_RequestManager.UserLogin = "ANA";
            // ANA exists only in the corporate database, and loading it fills initials, login and
            // password.
            manager.LoadUserDbMinetra();
            Assert.Equal(new[] { "ANA", "ANA", "clave-ana" }, new[] { CLS_RequestManager.UserInitials, CLS_RequestManager.UserLogin, CLS_RequestManager.UserPassword });

            // Login is set again so each call starts from a known value.
            CLS_RequestManager.UserLogin = "ANA";
            Assert.Equal("LoadUser: No se encontro el usuario [ANA]. Verifique su configuración y reinicie el servicio.",
                Assert.Throws<Exception>(() => manager.LoadUser()).Message);
            CLS_RequestManager.UserLogin = "JPR";
            Assert.Equal("LoadUserDbMinetra: No se encontro el usuario [JPR]. Verifique su configuración y reinicie el servicio.",
                Assert.Throws<Exception>(() => manager.LoadUserDbMinetra()).Message);
        }

        [Fact]
        public void SocketServer_AceptaSoloClientesAnunciadosYLosEncuentraPorIdYAlias()
        {
            // Port 0 lets the OS pick the listening port, which Port then reports.
            CLS_SocketServer servidor = new CLS_SocketServer(0);
            // Only announced Ids are accepted; SOL-8 is never announced.
            servidor.AnonymousClient_Add("SOL-7");
            CLS_ServerZeroClient modulo = new CLS_ServerZeroClient(new Client_Info() { Id = "SOL-7", Alias = "SOL-7|DESCARGA" });
            // The module answers every request with a fixed status text, which SendRequest returns
            // below.
            modulo.OnResquest += (s, e) => s.SendResponse(new Response(e.Id) { OK = true, Description = "Descargando paquete 1 de 2" });
            CLS_ServerZeroClient intruso = new CLS_ServerZeroClient(new Client_Info() { Id = "SOL-8", Alias = "SOL-8|DESCARGA" });
            try
            {
                modulo.Connect("127.0.0.1", servidor.Port, 1000);
                intruso.Connect("127.0.0.1", servidor.Port, 1000);
                // FindClientContains matches the Id and a fragment of the alias, so "DESCARGA"
                // finds the module and "EXTRACCION" finds nothing.
                Assert.True(EsperarQue(() => servidor.ConnectedClientBal.FindClientContains("SOL-7", "DESCARGA") != null));
                Assert.Null(servidor.ConnectedClientBal.FindClientContains("SOL-7", "EXTRACCION"));
                // Un Id que nadie anunció se rechaza: el servidor cierra su conexión.
                Assert.True(EsperarQue(() => !intruso.Connected));
                Assert.Null(servidor.ConnectedClientBal.FindClientContains("SOL-8", "DESCARGA"));

                // A status request routed by Id and full alias gets the handler's reply.
                Response respuesta = servidor.SendRequest("SOL-7", "SOL-7|DESCARGA", new Request() { ResquestType = eRequestType.Status, RequestDate = DateTime.Now });
                Assert.Equal("Descargando paquete 1 de 2", respuesta.Description);
                Assert.True(respuesta.OK);

                modulo.Disconnect();
                Assert.True(EsperarQue(() => servidor.ConnectedClientBal.FindClientContains("SOL-7", "DESCARGA") == null));
                // After the module leaves, a request to it returns null instead of throwing.
                Assert.Null(servidor.SendRequest("SOL-7", "SOL-7|DESCARGA", new Request()));
            }
            finally
            {
                // Disconnect runs again in finally so the client is closed even when an assertion
                // fails early.
                modulo.Disconnect();
                servidor.Stop();
            }
        }
    }
}
