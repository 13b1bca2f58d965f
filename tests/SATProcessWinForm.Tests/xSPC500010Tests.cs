/*
 * Walks the service setup wizard xSPC500010 through a first install, a reconfiguration and
 * per-page validation. It sets the wizard's private controls by reflection on the form's thread
 * and presses its buttons. Each test's constructor finds the solution root and puts the sc script
 * from stubs first on PATH, keeping that script's state in the test folder. It also starts the
 * Python download server and writes Lorvavex.sys and an encrypted Projects.sys into the program
 * folder. Dispose stops the service, kills the server and deletes those files. Results are checked
 * in the saved XML, the installation folder, the databases, the sc query output and the collected
 * messages.
 */
using AZCopyStorage.ConfigBlob.Common;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using LORVAVEX.PROCNASA.Classes;
using SATProcessCore.BusinessLayer.Configuration.Service;
using SATProcessCore.EntityObjects.Enums;
using SATProcessWinForm.Forms.Asistente;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;
using static LORVAVEX.PROCNASA.GLOBAL;

namespace SATProcessWinForm.Tests
{
    /// <summary>
    /// El asistente del servicio por sus propios manejadores, con el sustituto de SQL Server, el servidor de
    /// descargas (stubs/downloadserver, 127.0.0.1:8097) y sc (stubs/sc, con su estado en la carpeta de la prueba).
    /// Trabaja en la carpeta del programa (la de las pruebas): ahí quedan la configuración, Permisos.cfg y Projects.sys.
    /// </summary>
    public class xSPC500010Tests : IDisposable
    {
        /// <summary>
        /// The test output folder, which is where the wizard reads and writes its configuration
        /// files.
        /// </summary>
        private static readonly string Programa = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Deleted before and after each test so every wizard run starts as a first install, with
        /// the installation title, and no configuration is left from an earlier test.
        /// </summary>
        private static readonly string[] Archivos = { "ServiceConfiguration.xml", "ClientConfiguration.xml", "Permisos.cfg", "Projects.sys", "Lorvavex.sys" };
        /// <summary>
        /// A fresh environment per test instance, so each test gets its own databases and folder.
        /// </summary>
        private readonly Entorno entorno = new Entorno();
        private readonly string instalacion;
        private readonly Process descargas;

        public xSPC500010Tests()
        {
            // Walks up parent folders until Enterprise.sln is found; TrimEnd('/') drops a trailing
            // slash so GetDirectoryName yields the parent instead of the same folder.
            string raiz = Programa;
            while (!File.Exists(Path.Combine(raiz, "Enterprise.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd('/'));
            instalacion = Path.Combine(entorno.Carpeta, "LORVAVEX", "SATProcessService");
            // Points the sc script at a state file inside this test's folder, so service states
            // don't carry over between tests.
            Environment.SetEnvironmentVariable("SC_STATE", Path.Combine(entorno.Carpeta, "sc", "services.json"));
            // PATH is process-wide and this constructor runs once per test, so the stubs/sc folder
            // is prepended only if it is not already there.
            if (!Environment.GetEnvironmentVariable("PATH").Contains(Path.Combine(raiz, "stubs", "sc")))
                Environment.SetEnvironmentVariable("PATH", Path.Combine(raiz, "stubs", "sc") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            // UseShellExecute must be false for the output to be redirected.
            descargas = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(raiz, "stubs", "downloadserver", "download_server.py") + "\" --port 8097") { UseShellExecute = false, RedirectStandardOutput = true });
            // Polls up to 100 times at 100 ms, about 10 seconds in all, until the server's port
            // accepts connections; the test goes on even if it never opens.
            for (int i = 0; i < 100 && !Abierto(8097); i++) Thread.Sleep(100);

            // La carpeta del programa (con SATProcessService.exe): Lorvavex.sys y Projects.sys con el proyecto 1, cuya
            // base eBook es nueva.
            foreach (string archivo in Archivos) File.Delete(Path.Combine(Programa, archivo));
            File.Copy(Path.Combine(entorno.Carpeta, "Lorvavex.sys"), Path.Combine(Programa, "Lorvavex.sys"));
            var campos = new[] { ("ProjectId", "1"), ("ProjectKey", "P1"), ("ProjectName", "Norte"), ("EbookServer", Entorno.Servidor), ("EbookUser", "sa"),
                ("EbookPassword", "sa"), ("EbookDatabase", Ebook), ("PasswordServer", Entorno.Servidor), ("PasswordUser", "sa"), ("PasswordPassword", "sa"), ("PasswordDatabase", entorno.Pass) };
            // Writes a projects/project element whose child elements each hold the
            // AESHelper-encrypted value of one field, e.g. ProjectName carries the encrypted
            // "Norte".
            File.WriteAllText(Path.Combine(Programa, "Projects.sys"), new XElement("projects", new XElement("project", campos.Select(c => new XElement(c.Item1, AESHelper.Encrypt(c.Item2))))).ToString());
            gUsuario = CLS_USUARIO.GetUsuaurioByInicialesDbPass("JPR");
        }

        /// <summary>
        /// Derived from the system database name: a system database named S gives "EBS".
        /// </summary>
        private string Ebook => "EB" + entorno.Sistema;

        private static bool Abierto(int puerto)
        {
            // Any connection failure counts as closed; a successful connection is disposed right
            // away.
            try { using (new System.Net.Sockets.TcpClient("127.0.0.1", puerto)) return true; }
            catch { return false; }
        }

        public void Dispose()
        {
            // Stops the service the wizard may have started, so a running service does not outlive
            // the test.
            Sc("stop");
            descargas.Kill();
            foreach (string archivo in Archivos) File.Delete(Path.Combine(Programa, archivo));
        }

        private static string Sc(string comando)
        {
            // Runs sc.exe with the given command against SATProcessService; all output is read
            // before WaitForExit so a full output pipe cannot stall the child.
            var sc = Process.Start(new ProcessStartInfo("sc.exe", comando + " SATProcessService") { UseShellExecute = false, RedirectStandardOutput = true });
            string salida = sc.StandardOutput.ReadToEnd();
            sc.WaitForExit();
            return salida;
        }

        /// <summary>
        /// Reads a private instance field of the form by name; a wrong name makes GetField return
        /// null, and GetValue then throws a NullReferenceException.
        /// </summary>
        private static T Campo<T>(Form form, string nombre) => (T)form.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        private static void Pulsar(Pantalla pantalla, string boton) => pantalla.Pulsar(boton);

        /// <summary>Espera (en el hilo de la pantalla) a que el asistente muestre esa página.</summary>
        private static void EsperarPagina(Pantalla pantalla, string pagina)
        {
            // Up to 1200 checks 50 ms apart, about 60 seconds; the sleep sits in the loop's
            // increment, so it only runs after a miss.
            for (int i = 0; i < 1200; i++, Thread.Sleep(50))
            {
                string actual = null;
                // The selected page is read on the form's thread because the wizard's controls
                // belong to that thread.
                Pantalla.EnHilo(() => actual = Campo<WizardControl>(pantalla.Form, "InstallationWizardControl").SelectedPage.Name);
                if (actual == pagina) return;
            }
            // The timeout message carries the collected messages, which usually hold the
            // validation error that kept the wizard on its page.
            throw new TimeoutException("El asistente no llegó a " + pagina + "; mensajes: " + string.Join(" | ", Contestador.Tomar().Mensajes));
        }

        [Fact]
        public void PrimeraInstalacion_YReconfiguracion()
        {
            using (var pantalla = new Pantalla(() => new xSPC500010()))
            {
                Form f = pantalla.Form;
                Pantalla.EnHilo(() =>
                {
                    Assert.Equal("Asistente de Instalación.", f.Text);
                    Campo<ButtonEdit>(f, "InstallationPathButtonEdit").Text = instalacion;
                    Campo<LookUpEdit>(f, "MinetraUserLookUpEdit").EditValue = "JPR";
                    foreach (string tarea in new[] { "Daily", "Weekly", "Monthly", "Canceled", "Cuadres", "MonthlyClosings" })
                        Campo<CheckEdit>(f, tarea + "CheckEdit").Checked = true;
                    // The index equals (int)DayOfWeek.Monday, which the second run expects to find
                    // restored.
                    Campo<ComboBoxEdit>(f, "WeekDayscheckedComboBoxEdit").SelectedIndex = (int)DayOfWeek.Monday;
                    Campo<TimeEdit>(f, "DailyDateEdit").EditValue = new DateTime(2000, 1, 1, 6, 30, 15);
                });
                // El usuario de Windows lo propone la carga (el usuario en sesión).
                for (int i = 0; i < 100 && string.IsNullOrEmpty(Convert.ToString(Campo<ComboBoxEdit>(f, "WindowsUserComboBoxEdit").EditValue)); i++) Thread.Sleep(50);

                // Agregar: la lista de Projects.sys; se elige el proyecto 1.
                var elegir = new Thread(() =>
                {
                    // Polls for a visible xSPC800010 form every 50 ms, up to 200 times (about 10
                    // seconds), from outside the UI thread. Once found, it selects the first grid
                    // row and clicks accept through Invoke on that form's own thread.
                    for (int i = 0; i < 200; i++, Thread.Sleep(50))
                    {
                        Form lista = null;
                        Pantalla.EnHilo(() => lista = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Name == "xSPC800010" && x.Visible));
                        if (lista == null) continue;
                        lista.Invoke(new Action(() => { var grid = (DataGridView)lista.Controls.Find("ProjectsDataGridView", true)[0]; grid.Rows[0].Selected = true; ((Button)lista.Controls.Find("AceptarButton", true)[0]).PerformClick(); }));
                        return;
                    }
                });
                elegir.Start();
                // Three Next presses lead from the welcome page to the projects page.
                for (int i = 0; i < 3; i++) Pulsar(pantalla, "NextButton");
                EsperarPagina(pantalla, "WizardPageProjects");
                Pulsar(pantalla, "AddProjectSimpleButton");
                // The picker thread is started before Add is pressed and must finish within 15
                // seconds, which shows the list appeared and was accepted.
                Assert.True(elegir.Join(15000));
                // The grid must hold exactly one project, Norte, which comes from the Projects.sys
                // written in the constructor.
                Pantalla.EnHilo(() => Assert.Equal("Norte", ((System.Collections.Generic.List<SATProcessCore.EntityObjects.Permissions.Project>)Campo<DevExpress.XtraGrid.GridControl>(f, "ProjectsGridControl").DataSource).Single().Name));

                for (int i = 0; i < 2; i++) Pulsar(pantalla, "NextButton");
                EsperarPagina(pantalla, "WizardPageTelemetry");
                // This Next from the telemetry page runs the installation, which reports
                // "Configuración completada" before the completion page shows.
                Pulsar(pantalla, "NextButton");
                Assert.Contains("Configuración completada", Contestador.Esperar("Configuración completada"));
                EsperarPagina(pantalla, "WizardPageCompletion");

                // Configuración con las seis tareas, en el programa y en la carpeta de instalación.
                foreach (string carpeta in new[] { Programa, instalacion })
                {
                    var guardada = XDocument.Load(Path.Combine(carpeta, "ServiceConfiguration.xml"));
                    // Both folders must list the six task types in this order, one for each
                    // checkbox ticked earlier.
                    Assert.Equal(new[] { "DailyDownload", "WeeklyRevision", "MonthlyRevision", "VerifyCanceledCFDI", "CuadresGlobales", "MonthlyClosingsValidation" },
                        guardada.Descendants("ProcessType").Select(x => x.Value));
                    Assert.Equal("JPR", guardada.Root.Element("MinetraUserInitials").Value);
                }
                // Permisos.cfg must give JPR access to project 1 only.
                Assert.Equal(new[] { "1" }, XDocument.Load(Path.Combine(instalacion, "Permisos.cfg")).Descendants("Usuario").Single(x => (string)x.Attribute("Iniciales") == "JPR").Elements("Proyecto").Select(x => (string)x.Attribute("Id")));
                Assert.True(File.Exists(Path.Combine(instalacion, "LORVAVEX.dll")));
                Assert.True(File.Exists(Path.Combine(instalacion, "Projects.sys")));
                Assert.True(File.Exists(Path.Combine(instalacion, "PHPCFDI", "php", "php.exe")));
                Assert.True(File.Exists(Path.Combine(instalacion, "PHPCFDI", "scripts", "descarga_cfdi.py")));
                Assert.Equal(12, File.ReadAllText(Path.Combine(instalacion, "PHPCFDI", "version.txt")).Length);
                Assert.Equal(2, Entorno.Consultar(entorno.Sistema, "SELECT * FROM c_MetodoPago").Rows.Count);
                // All four tables must exist in the eBook database, which the installation
                // created.
                Assert.Equal(4, Entorno.Consultar(Ebook, "SELECT name FROM sys.tables WHERE name IN ('dbMAESTRA', 'gMaestraSAT', 'gBitacoraSAT', 'dbSolicitudSAT')").Rows.Count);
                // The installation registers the service but leaves it stopped until Finish.
                Assert.Contains("STOPPED", Sc("query"));

                // Finalizar arranca el servicio.
                Pulsar(pantalla, "FinishButton");
                Contestador.Esperar("Servicio iniciado correctamente");
                Assert.Contains("RUNNING", Sc("query"));
            }

            // Segunda vez: carga lo guardado y reconfigura.
            using (var pantalla = new Pantalla(() => new xSPC500010()))
            {
                Form f = pantalla.Form;
                Pantalla.EnHilo(() =>
                {
                    // With the saved configuration present, the wizard opens in configuration
                    // mode: the title changes, the path is locked and the earlier values are
                    // restored.
                    Assert.Equal("Asistente de Configuración.", f.Text);
                    Assert.False(Campo<ButtonEdit>(f, "InstallationPathButtonEdit").Enabled);
                    Assert.Equal("JPR", Campo<LookUpEdit>(f, "MinetraUserLookUpEdit").EditValue);
                    Assert.Equal(1, ((System.Collections.IList)Campo<DevExpress.XtraGrid.GridControl>(f, "ProjectsGridControl").DataSource).Count);
                    Assert.True(Campo<CheckEdit>(f, "MonthlyClosingsCheckEdit").Checked);
                    Assert.Equal((int)DayOfWeek.Monday, Campo<ComboBoxEdit>(f, "WeekDayscheckedComboBoxEdit").SelectedIndex);
                    Assert.Equal(new DateTime(2000, 1, 1, 6, 30, 15), Campo<TimeEdit>(f, "DailyDateEdit").Time);
                    // Two changes are made so the saved result can be checked: the Cuadres task is
                    // dropped and parallel downloads go to 7.
                    Campo<CheckEdit>(f, "CuadresCheckEdit").Checked = false;
                    Campo<SpinEdit>(f, "DownloadsSpinEdit").EditValue = 7;
                });
                // Five Next presses reach telemetry without adding a project, since the saved one
                // is already loaded.
                for (int i = 0; i < 5; i++) Pulsar(pantalla, "NextButton");
                EsperarPagina(pantalla, "WizardPageTelemetry");
                Pulsar(pantalla, "NextButton");
                EsperarPagina(pantalla, "WizardPageCompletion");

                // LoadFromFile reads the program folder's copy, and the next asserts also check
                // the copy in the installation folder.
                var guardada = new CLS_Configuration_BAL().LoadFromFile();
                Assert.Equal(7, guardada.ParallelDownloads);
                Assert.DoesNotContain(guardada.Tasks, x => x.ProcessType == eProcessType.Cuadres);
                Assert.Contains("<ParallelDownloads>7</ParallelDownloads>", File.ReadAllText(Path.Combine(instalacion, "ServiceConfiguration.xml")));
                // No collected messages means the reconfiguration raised no error.
                Assert.Empty(Contestador.Tomar().Mensajes);
            }
        }

        [Fact]
        public void CadaPaginaRechazaUnValorIncorrecto()
        {
            using (var pantalla = new Pantalla(() => new xSPC500010()))
            {
                Form f = pantalla.Form;
                Pulsar(pantalla, "NextButton");
                // Básica: sin ruta de instalación no avanza.
                Pantalla.EnHilo(() => { Campo<LookUpEdit>(f, "MinetraUserLookUpEdit").EditValue = "JPR"; Campo<ComboBoxEdit>(f, "WindowsUserComboBoxEdit").EditValue = "svc"; });
                Pulsar(pantalla, "NextButton");
                Contestador.Esperar("Es necesario especificar la ruta de instalación");
                EsperarPagina(pantalla, "WizardPageBasicConfiguration");
                Pantalla.EnHilo(() => Campo<ButtonEdit>(f, "InstallationPathButtonEdit").Text = instalacion);
                // Un puerto o un límite que no es entero tampoco deja avanzar.
                string formato = Assert.Throws<FormatException>(() => int.Parse("1.5")).Message;
                // A fractional port is not an integer, so the page refuses to move on.
                Pantalla.EnHilo(() => Campo<SpinEdit>(f, "PortSpinEdit").EditValue = 8080.5m);
                Pulsar(pantalla, "NextButton");
                Contestador.Esperar("WizardPageBasicConfiguration_PageValidating:" + formato);
                EsperarPagina(pantalla, "WizardPageBasicConfiguration");
                Pantalla.EnHilo(() => Campo<SpinEdit>(f, "PortSpinEdit").EditValue = 8080);
                Pulsar(pantalla, "NextButton");
                Pantalla.EnHilo(() => Campo<SpinEdit>(f, "DownloadsSpinEdit").EditValue = 2.5m);
                Pulsar(pantalla, "NextButton");
                Contestador.Esperar("WizardPageAvancedConfiguration_PageValidating:" + formato);
                EsperarPagina(pantalla, "WizardPageAvancedConfiguration");
                Pantalla.EnHilo(() => Campo<SpinEdit>(f, "DownloadsSpinEdit").EditValue = 2);
                // Avanzada: cero importaciones simultáneas.
                Pantalla.EnHilo(() => Campo<SpinEdit>(f, "ImportationsSpinEdit").EditValue = 0);
                Pulsar(pantalla, "NextButton");
                Contestador.Esperar("El número de importaciones simultáneas no puede ser menor a cero");
                EsperarPagina(pantalla, "WizardPageAvancedConfiguration");
                Pantalla.EnHilo(() => Campo<SpinEdit>(f, "ImportationsSpinEdit").EditValue = 2);
                Pulsar(pantalla, "NextButton");
                // The two presses go from the advanced page through projects to the tasks page.
                Pulsar(pantalla, "NextButton");
                // Tareas: la descarga diaria con 3 días atrás.
                Pantalla.EnHilo(() => { Campo<CheckEdit>(f, "DailyCheckEdit").Checked = true; Campo<SpinEdit>(f, "DailySpinEdit").EditValue = 3; });
                Pulsar(pantalla, "NextButton");
                Contestador.Esperar("los días atras de la descarga diaria no puede ser menor a 4 dias");
                EsperarPagina(pantalla, "WizardPageAutomaticTasks");
                // Atrás nunca se rechaza.
                Pulsar(pantalla, "BackButton");
                EsperarPagina(pantalla, "WizardPageProjects");
                Pulsar(pantalla, "NextButton");
                Pantalla.EnHilo(() => Campo<SpinEdit>(f, "DailySpinEdit").EditValue = 4);
                Pulsar(pantalla, "NextButton");
                EsperarPagina(pantalla, "WizardPageTelemetry");
                // Telemetría: un error de la instalación no deja pasar a la última página.
                Pantalla.EnHilo(() => f.GetType().GetField("ErrorMessage", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, "falló la instalación"));
                Pantalla.EnHilo(() => Campo<WizardControl>(f, "InstallationWizardControl").SelectedPage = Campo<CompletionWizardPage>(f, "WizardPageCompletion"));
                Contestador.Esperar("falló la instalación");
                EsperarPagina(pantalla, "WizardPageTelemetry");
            }
        }
    }
}
