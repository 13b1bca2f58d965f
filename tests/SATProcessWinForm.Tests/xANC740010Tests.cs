/*
 * Drives the xANC740010 service wizard and its CTRL_ConfigMonitor panel through Pantalla, which
 * opens a form and clicks named buttons. Code that touches controls is passed to Pantalla.EnHilo,
 * and Contestador waits for and records message boxes. The constructor fills the program folder
 * with Projects.sys, Permisos.cfg and the copied sys files, creates users in the corporate
 * database, and sets the global user. Dispose stops the service, kills the download server,
 * deletes those files and restores settings. Controls are private fields read by reflection, so
 * renaming a designer field breaks these tests.
 */
using AZCopyStorage.ConfigBlob.Common;
using DevExpress.XtraEditors;
using ImportSATWinFors.Controls;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.MonitorSAT;
using LORVAVEX.PROCNASA.Classes;
using SATProcessCore.EntityObjects.Permissions;
using SATProcessWinForm.Forms.SATWSProcess;
using System;
using System.Collections.Generic;
using System.Data;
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
    /// El asistente de servicio anterior (xANC740010) y su panel CTRL_ConfigMonitor, en la carpeta del programa (la de
    /// las pruebas; la carpeta actual es otra: MonitorSAT.xml se lee y escribe en la del programa), con el
    /// sustituto de SQL Server, el servidor de descargas (127.0.0.1:8097) y sc (stubs/sc).
    /// </summary>
    public class xANC740010Tests : IDisposable
    {
        /// <summary>
        /// The wizard reads and writes its files here, in the folder every test in the class
        /// shares. That is why each test deletes them first and last.
        /// </summary>
        private static readonly string Programa = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Every file a test may leave in the program folder. They are deleted both before and
        /// after each test.
        /// </summary>
        private static readonly string[] Archivos = { "MonitorSAT.xml", "ClientConfiguration.xml", "Permisos.cfg", "Projects.sys", "Lorvavex.sys", "MinetraCorp.sys", "ServiceConfiguration.xml" };
        private readonly Entorno entorno = new Entorno();
        /// <summary>
        /// The previous current directory is captured here so Dispose can restore it.
        /// </summary>
        private readonly string instalacion, directorioAnterior = Environment.CurrentDirectory;
        /// <summary>
        /// Only the installation test starts the download server, so this field stays null
        /// elsewhere and Dispose skips the shutdown.
        /// </summary>
        private Process descargas;

        public xANC740010Tests()
        {
            instalacion = Path.Combine(entorno.Carpeta, "inst", "SATProcessService");
            Environment.CurrentDirectory = entorno.Carpeta;
            // Deleting first matters because File.Copy without overwrite throws when the target
            // exists.
            foreach (string archivo in Archivos) File.Delete(Path.Combine(Programa, archivo));
            foreach (string sys in new[] { "Lorvavex.sys", "MinetraCorp.sys" })
                File.Copy(Path.Combine(entorno.Carpeta, sys), Path.Combine(Programa, sys));
            // Projects.sys con el proyecto 1 (su base eBook es nueva); Permisos.cfg se lo da a JPR.
            var campos = new[] { ("ProjectId", "1"), ("ProjectKey", "P1"), ("ProjectName", "Norte"), ("EbookServer", Entorno.Servidor), ("EbookUser", "sa"),
                ("EbookPassword", "sa"), ("EbookDatabase", Ebook), ("PasswordServer", Entorno.Servidor), ("PasswordUser", "sa"), ("PasswordPassword", "sa"), ("PasswordDatabase", entorno.Pass) };
            // Each field is encrypted with AESHelper. Project 1 is named Norte, and its eBook
            // database name comes from the Ebook property.
            File.WriteAllText(Path.Combine(Programa, "Projects.sys"), new XElement("projects", new XElement("project", campos.Select(c => new XElement(c.Item1, AESHelper.Encrypt(c.Item2))))).ToString());
            File.WriteAllText(Path.Combine(Programa, "Permisos.cfg"), "<Permisos><Usuario Iniciales=\"JPR\"><Proyecto Id=\"1\"/></Usuario></Permisos>");
            // Usuarios de la base corporativa, con el administrador ROOT.
            foreach (string tabla in new[] { "dbTABPASS", "dbProyectosUsuario" })
                Entorno.Ejecutar(entorno.Corp, File.ReadAllText(Path.Combine(Programa, "sql", tabla + ".sql")));
            // ROOT is seeded so the panel test can check that the corporate user list leaves it
            // out.
            foreach (string iniciales in new[] { "ANA", "ROOT", "LUZ" })
                Entorno.Ejecutar(entorno.Corp, "INSERT INTO dbTABPASS (INICPW, NOMBREPW, PASET) VALUES (@p0, @p0, 'x')", iniciales);
            // Starts from source 0, where the panel lists only the users from the password
            // database. Dispose resets it again.
            SATProcessCore.Properties.Settings.Default.SourcePermissionsData = 0;
            gUsuario = CLS_USUARIO.GetUsuaurioByInicialesDbPass("JPR");
        }

        /// <summary>
        /// The eBook database name is "EB" plus Entorno.Sistema.
        /// </summary>
        private string Ebook => "EB" + entorno.Sistema;

        public void Dispose()
        {
            // The service is stopped through sc before the download server process is killed.
            if (descargas != null)
            {
                Sc("stop");
                descargas.Kill();
            }
            foreach (string archivo in Archivos) File.Delete(Path.Combine(Programa, archivo));
            Environment.CurrentDirectory = directorioAnterior;
            SATProcessCore.Properties.Settings.Default.SourcePermissionsData = 0;
            // Saving persists the reset, because a panel save stores the chosen source in these
            // user settings.
            SATProcessCore.Properties.Settings.Default.Save();
        }

        private static string Sc(string comando)
        {
            // Runs sc with the command and the service name. Which sc runs depends on PATH, which
            // the installation test changes. Standard output is read to the end before
            // WaitForExit, so a full pipe cannot block the child.
            var sc = Process.Start(new ProcessStartInfo("sc.exe", comando + " SATProcessService") { UseShellExecute = false, RedirectStandardOutput = true });
            string salida = sc.StandardOutput.ReadToEnd();
            sc.WaitForExit();
            return salida;
        }

        /// <summary>
        /// Reads a private instance field by name. An unknown name makes GetField return null, so
        /// the call fails with a NullReferenceException.
        /// </summary>
        private static T Campo<T>(object objeto, string nombre) => (T)objeto.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objeto);

        private static T Panel<T>(CTRL_ConfigMonitor panel, string nombre) => Campo<T>(panel, nombre);

        /// <summary>Espera a que la carga del panel ponga el usuario de Windows (lo busca en segundo plano).</summary>
        private static void EsperarUsuarioWindows(CTRL_ConfigMonitor panel)
        {
            // Polls up to 200 times at 50 ms, about 10 s. It returns without failing if the combo
            // never gets a value.
            for (int i = 0; i < 200 && string.IsNullOrEmpty(Convert.ToString(Panel<ComboBoxEdit>(panel, "comboBoxEditUsuarioWindows").EditValue)); i++) Thread.Sleep(50);
        }

        /// <summary>
        /// Returns the INICPW column of the DataTable bound to the user lookup, in row order.
        /// </summary>
        private static string[] Usuarios(CTRL_ConfigMonitor panel) =>
            ((DataTable)Panel<LookUpEdit>(panel, "UsuarioLookUpEdit").Properties.DataSource).Rows.Cast<DataRow>().Select(r => (string)r["INICPW"]).ToArray();

        [Fact]
        public void Instalacion_PorSusManejadores()
        {
            string raiz = Programa;
            // Walks up parent folders until the solution file appears. BaseDirectory ends in a
            // separator, and GetDirectoryName("a/b/") only gives "a/b", so the trim is what moves
            // up a level.
            while (!File.Exists(Path.Combine(raiz, "Enterprise.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd('/'));
            // Points the sc stub's state at the test folder. The service log is later read from
            // the same sc subfolder.
            Environment.SetEnvironmentVariable("SC_STATE", Path.Combine(entorno.Carpeta, "sc", "services.json"));
            // Prepends the stub folder to PATH only once, so repeated runs do not keep growing it.
            if (!Environment.GetEnvironmentVariable("PATH").Contains(Path.Combine(raiz, "stubs", "sc")))
                Environment.SetEnvironmentVariable("PATH", Path.Combine(raiz, "stubs", "sc") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            descargas = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(raiz, "stubs", "downloadserver", "download_server.py") + "\" --port 8097") { UseShellExecute = false, RedirectStandardOutput = true });
            // Waits up to 100 × 100 ms, about 10 s, until a TCP connect to port 8097 succeeds.
            for (int i = 0; i < 100 && !Abierto(8097); i++) Thread.Sleep(100);
            // Configuración previa del monitor, del usuario JPR y aún sin instalar, junto a la del asistente nuevo.
            new MonitorSAT { Configuracion = { Usuario = "JPR" } }.SaveToFile(Path.Combine(Programa, "MonitorSAT.xml"));
            // Saves a default configuration for the new wizard, passing null as the second
            // argument.
            new SATProcessCore.BusinessLayer.Configuration.Service.CLS_Configuration_BAL().SaveToFile(new SATProcessCore.EntityObjects.Configuration.Service.CLS_Configuration_Info(), null);

            using (var pantalla = new Pantalla(() => new xANC740010()))
            {
                Form f = pantalla.Form;
                var panel = Campo<CTRL_ConfigMonitor>(f, "ctrL_ConfigMonitor1");
                // The first Next shows the panel, which looks up the Windows user in the
                // background.
                pantalla.Pulsar("NextButton");
                EsperarUsuarioWindows(panel);
                Pantalla.EnHilo(() =>
                {
                    // The grid must list only Norte, the one project in Projects.sys and in
                    // Permisos.cfg.
                    Assert.Equal("Norte", ((List<Project>)Panel<DevExpress.XtraGrid.GridControl>(panel, "ProjectsGridControl").DataSource).Single().Name);
                    Panel<ButtonEdit>(panel, "RutaInstalacionTextEdit").Text = instalacion;
                    Panel<SpinEdit>(panel, "DescargasSimultaneasSpinEdit").EditValue = 7;
                    Panel<SpinEdit>(panel, "PuertoSpinEdit").EditValue = 8766;
                    Panel<ComboBoxEdit>(panel, "TipoServiciocomboBoxEdit").EditValue = "PRUEBAS";
                });
                // This Next runs the installation, which ends with the completion message.
                pantalla.Pulsar("NextButton");
                Contestador.Esperar("Configuración completa");
                // La instalación termina cuando su último aviso quita la ventana de espera.
                bool esperando = true;
                // Reads the splash's visibility on the UI thread and sleeps 50 ms after each
                // check, for up to 10 s.
                for (int i = 0; i < 200 && esperando; i++, Thread.Sleep(50))
                    Pantalla.EnHilo(() => esperando = Campo<Control>(f, "_Splash").Visible);

                // Guardado, copiado a la carpeta de instalación con PHP CFDI, base del proyecto revisada y servicio registrado.
                foreach (string carpeta in new[] { Programa, instalacion })
                {
                    var monitor = MonitorSAT.LoadFromFile(Path.Combine(carpeta, "MonitorSAT.xml"));
                    Assert.Equal(7, monitor.Configuracion.DescargasSimultaneas);
                    Assert.Equal(instalacion, monitor.Configuracion.RutaInstalacion);
                }
                foreach (string archivo in new[] { "SATProcessService.exe", "LORVAVEX.dll", "MinetraCorp.sys", "Permisos.cfg", "Projects.sys", Path.Combine("PHPCFDI", "php", "php.exe") })
                    Assert.True(File.Exists(Path.Combine(instalacion, archivo)), archivo);
                // The project check must have created all four tables in the project's eBook
                // database.
                Assert.Equal(4, Entorno.Consultar(Ebook, "SELECT name FROM sys.tables WHERE name IN ('dbMAESTRA', 'gMaestraSAT', 'gBitacoraSAT', 'dbSolicitudSAT')").Rows.Count);
                // The service is registered but stays stopped until Finish.
                Assert.Contains("STOPPED", Sc("query"));

                // Telemetría: se guarda la elección; Finalizar con "Iniciar servicio" lo arranca.
                Pantalla.EnHilo(() => Campo<CheckEdit>(f, "TelemetryCheckEdit").Checked = true);
                // Moving on saves the telemetry choice into the client configuration.
                pantalla.Pulsar("NextButton");
                Assert.True(new CLS_ClientConfiguration().GetConfig().SendStatistics);
                Pantalla.EnHilo(() => Campo<CheckEdit>(f, "StartServiceCheckEdit").Checked = true);
                pantalla.Pulsar("FinishButton");
                Contestador.Esperar("Servicio iniciado correctamente");
                // sc corrió el servicio instalado, que sin ServiceConfiguration.xml en su carpeta lee su MonitorSAT.xml.
                string bitacora = Path.Combine(entorno.Carpeta, "sc", "SATProcessService.log"), enEjecucion = "Servicio en ejecución como PRUEBAS (puerto 8766)";
                // Polls up to 400 × 50 ms, about 20 s, for the log line. The assert after it
                // reports the real contents on failure.
                for (int i = 0; i < 400 && !(File.Exists(bitacora) && File.ReadAllText(bitacora).Contains(enEjecucion)); i++) Thread.Sleep(50);
                Assert.Contains(enEjecucion, File.ReadAllText(bitacora));
                Assert.Contains("RUNNING", Sc("query"));
            }

            // Reconfiguración: ir y volver mientras corre no la repite, y Finalizar espera a que termine.
            using (var pantalla = new Pantalla(() => new xANC740010()))
            {
                Form f = pantalla.Form;
                // The second Next starts a reconfiguration. Going back and forward again must not
                // start another one.
                foreach (string boton in new[] { "NextButton", "NextButton", "BackButton", "NextButton", "NextButton" })
                    pantalla.Pulsar(boton);
                Pantalla.EnHilo(() => Campo<CheckEdit>(f, "StartServiceCheckEdit").Checked = true);
                pantalla.Pulsar("FinishButton");
                // Finish during the run shows the in-progress warning and then waits for the
                // completion message.
                Contestador.Esperar("La instalación del servicio sigue en proceso");
                Contestador.Esperar("Configuración completa");
                // For about 5 s, no snapshot from Contestador.Tomar may contain a second
                // completion message.
                for (int i = 0; i < 100; i++, Thread.Sleep(50))
                    Assert.DoesNotContain("Configuración completa", Contestador.Tomar().Mensajes);
                pantalla.Pulsar("NextButton");
                pantalla.Pulsar("FinishButton");
                Contestador.Esperar("Servicio iniciado correctamente");

                // Una revisión de proyecto que falla deja la conexión del sistema como estaba.
                string sistema = CONFIG.SystemConnectionString, error = null;
                File.WriteAllText(Path.Combine(instalacion, "Projects.sys"), File.ReadAllText(Path.Combine(Programa, "Projects.sys")).Replace(AESHelper.Encrypt(Entorno.Servidor), AESHelper.Encrypt("127.0.0.1,1")));
                Pantalla.EnHilo(() =>
                {
                    // The private method is invoked by reflection. Its exception arrives wrapped
                    // in TargetInvocationException, so the inner message is kept.
                    try { f.GetType().GetMethod("RunCHKPerConfiguredProject", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, null); }
                    catch (TargetInvocationException ex) { error = ex.InnerException.Message; }
                });
                Assert.Contains("Error en Projecto Norte con ID 1", error);
                Assert.Equal(sistema, CONFIG.SystemConnectionString);
            }
        }

        /// <summary>
        /// Returns true once a TCP connection succeeds. Any exception means nothing is listening
        /// yet.
        /// </summary>
        private static bool Abierto(int puerto)
        {
            try { using (new System.Net.Sockets.TcpClient("127.0.0.1", puerto)) return true; }
            catch { return false; }
        }

        [Fact]
        public void Panel_OrigenesDePermisos_DiasDelMes_YGuardar()
        {
            CTRL_ConfigMonitor panel = null;
            // Hosts the panel alone in a plain Form, and the factory also captures the panel for
            // later use.
            using (var pantalla = new Pantalla(() => { var f = new Form(); f.Controls.Add(panel = new CTRL_ConfigMonitor()); return f; }))
            {
                EsperarUsuarioWindows(panel);
                // La carga escribe el archivo por omisión; usuarios de la base de contraseñas.
                Assert.Equal(72, MonitorSAT.LoadFromFile(Path.Combine(Programa, "MonitorSAT.xml")).Configuracion.HorasDeVida);
                Pantalla.EnHilo(() =>
                {
                    Assert.Equal(new[] { "JPR" }, Usuarios(panel));
                    // Minetra Corp: los usuarios de la base corporativa, sin ROOT.
                    Panel<ComboBoxEdit>(panel, "SourcePermissionsComboBoxEdit").SelectedIndex = 1;
                    Assert.Equal(new[] { "ANA", "LUZ" }, Usuarios(panel));
                    Panel<LookUpEdit>(panel, "UsuarioLookUpEdit").EditValue = "LUZ";
                });
                // Cancelar la selección de carpeta deja la ruta de instalación como estaba.
                string ruta = null;
                // Contestador closes the window named DialogForm, which cancels the folder picker.
                // The setting is cleared right after.
                Contestador.Cerrar = "DialogForm";
                Pantalla.EnHilo(() =>
                {
                    ruta = Panel<ButtonEdit>(panel, "RutaInstalacionTextEdit").Text;
                    Panel<ButtonEdit>(panel, "RutaInstalacionTextEdit").Properties.Buttons[0].PerformClick();
                });
                Contestador.Cerrar = null;
                Assert.Equal(new[] { "DialogForm" }, Contestador.Tomar().Cerradas);
                Pantalla.EnHilo(() =>
                {
                    Assert.Equal(ruta, Panel<ButtonEdit>(panel, "RutaInstalacionTextEdit").Text);

                    // Días del mes: la lista de la ventana emergente pone el texto, ordenado y sin los "0" de relleno.
                    var dias = Panel<ListBoxControl>(panel, "DaysOfMonthlistBoxControl");
                    var popup = Panel<PopupContainerEdit>(panel, "DaysOfMonthPopupContainerEdit");
                    Assert.Equal("5", popup.EditValue);
                    popup.ShowPopup();
                    dias.UnSelectAll();
                    // Selecting 15, 0 and 1 must give "1,15": numeric order with the 0 dropped.
                    foreach (string dia in new[] { "15", "0", "1" })
                        dias.SetSelected(dias.Items.IndexOf(dia), true);
                    Panel<SimpleButton>(panel, "AceptarPopupsimpleButton").PerformClick();
                    Assert.False(popup.IsPopupOpen);
                    Assert.Equal("1,15", popup.EditValue);
                    // Item 1 is checked next to the already-checked item 0, which gives Sunday and
                    // Monday and reloads as "0, 1".
                    Panel<CheckedComboBoxEdit>(panel, "WeekDayscheckedComboBoxEdit").Properties.Items[1].CheckState = CheckState.Checked;

                    // Menos de 72 horas de vida no se guarda.
                    Panel<SpinEdit>(panel, "TiempoVidaSolicitudSpinEdit").EditValue = 71;
                    // 71 is under the minimum, so Save returns false and writes nothing; the saved
                    // user is still null.
                    Assert.False(panel.Save(false));
                });
                Contestador.Esperar("Es tiempo de vida no puede ser menor a 72 hrs");
                Assert.Null(MonitorSAT.LoadFromFile(Path.Combine(Programa, "MonitorSAT.xml")).Configuracion.Usuario);

                Pantalla.EnHilo(() =>
                {
                    Panel<SpinEdit>(panel, "TiempoVidaSolicitudSpinEdit").EditValue = 96;
                    // 96 is accepted, and the save also stores source 1 in the user settings.
                    Assert.True(panel.Save(false));
                });
                var guardado = MonitorSAT.LoadFromFile(Path.Combine(Programa, "MonitorSAT.xml")).Configuracion;
                Assert.Equal(96, guardado.HorasDeVida);
                Assert.Equal("LUZ", guardado.Usuario);
                Assert.Equal(1, guardado.SourcePermissions);
                Assert.Equal(1, SATProcessCore.Properties.Settings.Default.SourcePermissionsData);
                Assert.Equal(new[] { 1, 15 }, guardado.DaysOfMonth);
                Assert.Equal(new[] { DayOfWeek.Sunday, DayOfWeek.Monday }, guardado.DaysOfWeek);
            }

            // Otra vez: los días guardados vuelven a la lista y al texto.
            using (var pantalla = new Pantalla(() => { var f = new Form(); f.Controls.Add(panel = new CTRL_ConfigMonitor()); return f; }))
            {
                Pantalla.EnHilo(() =>
                {
                    Assert.Equal("1,15", Panel<PopupContainerEdit>(panel, "DaysOfMonthPopupContainerEdit").EditValue);
                    Assert.Equal(new object[] { "1", "15" }, Panel<ListBoxControl>(panel, "DaysOfMonthlistBoxControl").SelectedItems.ToArray());
                    Assert.Equal("0, 1", Panel<CheckedComboBoxEdit>(panel, "WeekDayscheckedComboBoxEdit").EditValue);
                    Assert.Equal("LUZ", Panel<LookUpEdit>(panel, "UsuarioLookUpEdit").EditValue);
                });
            }
        }
    }
}
