/*
 * Exercises the static helpers in Funciones and related ServerZero classes on the local machine
 * rather than through mocks. Mail goes to an SMTP endpoint on port 2525 that stores each message
 * under TEST_DATA_DIR/mail, and child processes run through /bin/sh. Logging and the task queue
 * write into LOG and TEMP beside the test binaries, which all tests share, while other files go to
 * fresh GUID folders under the temp path. Task classification reads a small ServerZero.xml built
 * inline.
 */
using LORVAVEX.PROCNASA.BusinessLayer;
using ServerZeroCore.BusinessLayer;
using ServerZeroCore.EntityObjects;
using ServerZeroCore.Global;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;
using static ServerZeroCore.Global.Enumeradores;

namespace LORVAVEX.Tests
{
    public class FuncionesTests
    {
        private static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

        private static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "lvx-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void Log_EscribeEnElArchivoDelDia()
        {
            string marca = Guid.NewGuid().ToString();
            // Log appends to LOG/yyyyMMdd.txt under the binary folder, named by local time, with a
            // type(id): message line. The GUID marker picks this call out of other entries.
            Funciones.Log(marca, EventLogEntryType.Warning, 7);
            string texto = File.ReadAllText(Path.Combine(BaseDir, "LOG", DateTime.Now.ToString("yyyyMMdd") + ".txt"));
            Assert.Contains("Warning(7): " + marca, texto);
        }

        [Fact]
        public void SendMail_EntregaAlServidorSinLasDireccionesInvalidas()
        {
            string uno = Guid.NewGuid().ToString("N") + "@lorvavex.test";
            var config = new CLS_EmailConfig_Info { Server = "127.0.0.1", Port = 2525, Login = "servicio@lorvavex.test", Password = "clave" };
            // Receivers and CC mix valid and invalid addresses with spaces and empty entries.
            // Invalid ones are dropped, so the envelope lists only the two valid recipients.
            var plantilla = new CLS_EmailTemplate_Info { Subject = "Aviso", Body = "Cuerpo", Receivers = uno + "; no-es-correo;", CC = "copia@lorvavex.test;@mal" };
            Assert.True(Funciones.SendMail(config, plantilla));
            Assert.True(Funciones.SendMailTest(config, uno));

            // The unique address filters the stored messages down to this test's two: the template
            // mail and the test mail.
            string[] correos = Directory.GetFiles(Path.Combine(Environment.GetEnvironmentVariable("TEST_DATA_DIR"), "mail"))
                .Select(File.ReadAllText).Where(x => x.Contains(uno)).ToArray();
            Assert.Equal(2, correos.Length);
            Assert.Contains(correos, x => x.Contains("X-Envelope-To: <" + uno + ">, <copia@lorvavex.test>") && x.Contains("Subject: Aviso"));
            // SendMailTest uses its own fixed subject, not a template.
            Assert.Contains(correos, x => x.Contains("Subject: ServerZero - correo de prueba"));
        }

        [Fact]
        public void SendMail_SinDestinatariosValidosOPuertoFueraDeRango_Falla()
        {
            var config = new CLS_EmailConfig_Info { Server = "127.0.0.1", Port = 2525, Login = "servicio@lorvavex.test", Password = "clave" };
            // When no address in the list is valid, the call throws this exact message instead of
            // sending.
            Assert.Equal("Los destinatarios no son válidos.", Assert.Throws<Exception>(() => Funciones.SendMailTest(config, "x; y@")).Message);
            config.Port = 70000;
            Assert.Equal("El puerto está fuera del rango [0-65535].", Assert.Throws<Exception>(() => Funciones.SendMailTest(config, "a@lorvavex.test")).Message);
        }

        [Fact]
        public void ExecuteApplication_EsperaAlProgramaYFallaSiNoExiste()
        {
            string marca = Path.Combine(NewDir(), "ok.txt");
            // The last argument is the timeout. The marker file exists right after OK comes back,
            // so the call waits for the program to finish.
            Assert.Equal(eTaskStatus.OK, Funciones.ExecuteApplication("/bin/sh", "-c \"echo listo > " + marca + "\"", 1));
            Assert.True(File.Exists(marca));
            // A program path that does not exist yields ERROR rather than an exception.
            Assert.Equal(eTaskStatus.ERROR, Funciones.ExecuteApplication(Path.Combine(NewDir(), "no.exe"), ""));
        }

        [Fact]
        public void TareasDeAplicacion_SeEncolanEnAppExecYSeEjecutanLaMasAntigua()
        {
            string marca = Path.Combine(NewDir(), "tarea.txt");
            string cola = Path.Combine(BaseDir, "TEMP", "APPEXEC");
            // Queues the task as tarea-1.szt under TEMP/APPEXEC; nothing runs until
            // ExecuteTaskApplication is called.
            Funciones.CreateTempTaskToExecute("tarea-1", new CLS_ExcuteApp_Info { ApplicationPath = "/bin/sh", Params = "-c \"echo hecho > " + marca + "\"", TimeOut = 1 });
            Assert.True(File.Exists(Path.Combine(cola, "tarea-1.szt")));

            // Runs the queued task and deletes its file. Here the oldest file is the only one.
            Funciones.ExecuteTaskApplication();
            Assert.False(File.Exists(Path.Combine(cola, "tarea-1.szt")));
            Assert.Equal("hecho", File.ReadAllText(marca).Trim());

            // Un programa que escribe mas de lo que cabe en sus tuberias no se queda bloqueado.
            string fin = Path.Combine(NewDir(), "fin.txt");
            // The script writes 300000 bytes to stderr and then to stdout, and it writes fin only
            // after both streams are done. The 30000 ms wait turns a hang into a failed assertion
            // instead of stalling the run.
            Funciones.CreateTempTaskToExecute("tarea-2", new CLS_ExcuteApp_Info { ApplicationPath = "/bin/sh", Params = "-c \"head -c 300000 /dev/zero >&2; head -c 300000 /dev/zero; echo fin > " + fin + "\"", TimeOut = 1 });
            Assert.True(System.Threading.Tasks.Task.Run(() => Funciones.ExecuteTaskApplication()).Wait(30000));
            Assert.Equal("fin", File.ReadAllText(fin).Trim());
        }

        [Fact]
        public void BuildSQLConnectionString_ExigeLosCuatroValores()
        {
            Assert.Contains("Initial Catalog=Sistema", Funciones.BuildSQLConnectionString("127.0.0.1,14330", "sa", "clave", "Sistema"));
            // A whitespace-only password counts as missing, and the message is prefixed with the
            // method name.
            Assert.Equal("BuildSQLConnectionString: No se recibió la contraseña", Assert.Throws<Exception>(() => Funciones.BuildSQLConnectionString("127.0.0.1", "sa", " ", "Sistema")).Message);
        }

        [Fact]
        public void IsHostAvailable_ResponderLoopback()
        {
            Assert.True(Funciones.IsHostAvailable("127.0.0.1", out string error, 2000));
            // On success the out error is the empty string, not null.
            Assert.Equal(string.Empty, error);
        }

        [Fact]
        public void ConsultasDeWindows_CorrenSuPropioCaminoDeErrorEnMono()
        {
            // On this platform each Windows query throws with its method name as the message
            // prefix. The current user name still resolves.
            Assert.StartsWith("GetWindowsUsersNames:", Assert.Throws<Exception>(() => Funciones.GetWindowsUsersNames()).Message);
            Assert.StartsWith("WinUserExists:", Assert.Throws<Exception>(() => Funciones.WinUserExists("EQUIPO", "o'brien")).Message);
            Assert.StartsWith("GetServiceDirectory:", Assert.Throws<Exception>(() => Funciones.GetServiceDirectory()).Message);
            Assert.False(string.IsNullOrEmpty(Funciones.GetWindowsCurrentUserName()));
        }

        [Fact]
        public void CheckDllToExecute_AceptaElModuloYRechazaUnaDllSinEntrada()
        {
            // The module DLL passes without throwing. A DLL without a CLS_Execute entry and a
            // missing file each throw with a message naming the cause.
            Funciones.CheckDllToExecute(Path.Combine(BaseDir, "SATDownloaderCore.dll"));
            Exception ex = Assert.Throws<Exception>(() => Funciones.CheckDllToExecute(Path.Combine(BaseDir, "AZCopyStorage.dll")));
            Assert.Contains("CLS_Execute", ex.Message);
            Assert.Contains("no se encontró", Assert.Throws<Exception>(() => Funciones.CheckDllToExecute(Path.Combine(BaseDir, "no.dll"))).Message);
        }

        [Fact]
        public void AssemblyManager_EjecutaLaOpcionDelModuloEnSuDominioConLaCarpetaDelPrograma()
        {
            var manager = new CLS_AssemblyManager();
            // Loads the module under the entry name ExecuteProcess. The result is cast to
            // CLS_ServerZeroClient.Response, so the option must return that type.
            manager.LoadAssembly("ExecuteProcess", Path.Combine(BaseDir, "SATDownloaderCore.dll"));
            var respuesta = (CLS_ServerZeroClient.Response)manager.ExecuteOption("1", "Z");
            manager.UnloadAssembly();
            // El módulo busca su configuración en la carpeta que recibe, que aquí no tiene Lorvavex.sys.
            Assert.False(respuesta.OK);
            Assert.Equal("1", respuesta.Id);
            Assert.Contains("Lorvavex.sys", respuesta.Description);
            // After UnloadAssembly, ExecuteOption throws because no assembly is loaded.
            Assert.Equal("No hay un ensamblado cargado.", Assert.Throws<Exception>(() => manager.ExecuteOption("1", "Z")).Message);
        }

        [Fact]
        public void GetVersions_ListaLasCopiasVersionadasDeLaDll()
        {
            string dir = NewDir();
            foreach (string nombre in new[] { "SATDownloaderCore.dll", "SATDownloaderCore.v1.2.dll", "SATDownloaderCore.v1.10.dll" })
            {
                File.Copy(Path.Combine(BaseDir, "SATDownloaderCore.dll"), Path.Combine(dir, nombre));
            }
            var versiones = Funciones.GetVersions(Path.Combine(dir, "SATDownloaderCore.dll"));
            // Only the two versioned copies are listed, not the base file. Ordering is by name as
            // text, so v1.10 sorts before v1.2.
            Assert.Equal(new[] { "SATDownloaderCore.v1.10.dll", "SATDownloaderCore.v1.2.dll" }, versiones.Select(x => Path.GetFileName(x.FileName)).OrderBy(x => x));
        }

        [Fact]
        public void Condiciones_YDescripcionesDeEstado()
        {
            // EJECUTAR_PROCESO offers five conditions and NINGUNO exactly one.
            Assert.Equal(5, Funciones.GetConditions(eTipoTarea.EJECUTAR_PROCESO).Count);
            Assert.Single(Funciones.GetConditions(eTipoTarea.NINGUNO));
            Assert.Equal("Tarea tarda en finalizar", Funciones.GetConditionDescription(eTaskStatus.TimedOut));
            // TIME_OUT has no condition text for ENVIAR_CORREO, so null comes back rather than a
            // default string.
            Assert.Null(Funciones.GetConditionDescription(eTaskStatus.TIME_OUT, eTipoTarea.ENVIAR_CORREO));
            Assert.Equal("Sin definir", Funciones.GetStatusDescription(eTaskStatus.NONE, eTipoTarea.ENVIAR_CORREO));
            Assert.Equal("Correo enviado", Funciones.GetStatusDescription(eTaskStatus.Success, eTipoTarea.ENVIAR_CORREO));
            // Los alias comparten valor: el diccionario guarda un solo nombre por valor.
            Assert.Equal(5, Funciones.EnumToDictionary(typeof(eTaskStatus)).Count);
        }

        [Fact]
        public void IsMonitoringTask_UnaListaEsDeMonitoreoSoloSiTodasSusTareasLoSon()
        {
            string archivo = Path.Combine(NewDir(), "ServerZero.xml");
            // Task bd gives its type as a number instead of a name. L1 groups app and bd, L2 pairs
            // app with correo, and L3 has no members.
            File.WriteAllText(archivo, @"<DS_Configuration>
  <Task><Key>app</Key><TaskType>MONITOREAR_APLICACION</TaskType></Task>
  <Task><Key>bd</Key><TaskType>6</TaskType></Task>
  <Task><Key>correo</Key><TaskType>ENVIAR_CORREO</TaskType></Task>
  <Task><Key>L1</Key><TaskType>LISTA_DE_TAREAS</TaskType></Task>
  <Task><Key>L2</Key><TaskType>LISTA_DE_TAREAS</TaskType></Task>
  <Task><Key>L3</Key><TaskType>LISTA_DE_TAREAS</TaskType></Task>
  <TaskGroup><TaskListKey>L1</TaskListKey><TaskKey>app</TaskKey></TaskGroup>
  <TaskGroup><TaskListKey>L1</TaskListKey><TaskKey>bd</TaskKey></TaskGroup>
  <TaskGroup><TaskListKey>L2</TaskListKey><TaskKey>app</TaskKey></TaskGroup>
  <TaskGroup><TaskListKey>L2</TaskListKey><TaskKey>correo</TaskKey></TaskGroup>
</DS_Configuration>");
            var configuracion = new CLS_Configuration_BAL(archivo);
            // L1 counts as monitoring, so bd's numeric type is read as a monitoring type.
            Assert.True(Funciones.IsMonitoringTask(configuracion, configuracion.GetEntityTask("L1")));
            Assert.False(Funciones.IsMonitoringTask(configuracion, configuracion.GetEntityTask("L2")));
            // A list with no member tasks is not monitoring, so an empty list does not pass as
            // all-monitoring.
            Assert.False(Funciones.IsMonitoringTask(configuracion, new CLS_ScheduledTask_Info { TaskKey = "L3" }));
            // A plain task is judged by its own type, looked up in the configuration by TaskKey.
            Assert.True(Funciones.IsMonitoringTask(configuracion, new CLS_ScheduledTask_Info { TaskKey = "bd" }));
        }
    }
}
