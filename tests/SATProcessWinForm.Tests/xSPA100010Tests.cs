/*
 * Drives the xSPA100010 form and the program's Main through shared test helpers. The sync button
 * copies the current user's requests from the corporate database into the system database. A
 * missing corporate configuration is reported and nothing is copied. Main runs on its own thread
 * with command-line arguments, and CLS_BackgroundCallBack must deliver events on the form's
 * thread. Tests share the global gUsuario, which each one sets before opening the form, and they
 * read outcomes from Contestador's collected messages and from Solicitudes' flattened rows.
 */
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.PROCNASA.Classes;
using SATProcessWinForm.Forms.Asistente;
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static LORVAVEX.PROCNASA.GLOBAL;

namespace SATProcessWinForm.Tests
{
    public class xSPA100010Tests
    {
        private const string Insertar = "INSERT INTO dbSolicitudUsuario (IdInterno, Usuario, FechaInicial, FechaFinal, Mensaje) VALUES (@p0, @p1, '2024-01-01', '2024-01-31', @p2)";

        /// <summary>
        /// Flattens each copied row into one "id user message final-date" string, ordered by
        /// IdInterno so array comparisons don't depend on storage order; for example, A1, JPR and
        /// uno give "A1 JPR uno" followed by the formatted final date.
        /// </summary>
        private static string[] Solicitudes(string baseDatos) =>
            Entorno.Consultar(baseDatos, "SELECT IdInterno, Usuario, Mensaje, FechaFinal FROM dbSolicitudUsuario ORDER BY IdInterno").Rows.Cast<DataRow>()
                .Select(r => r["IdInterno"] + " " + r["Usuario"] + " " + r["Mensaje"] + " " + ((DateTime)r["FechaFinal"]).ToString("yyyy-MM-dd")).ToArray();

        [Fact]
        public void Sincronizar_CopiaLasSolicitudesDelUsuario_YAlRepetirAgregaYActualiza()
        {
            var entorno = new Entorno();
            Entorno.Ejecutar(entorno.Corp, Insertar, "A1", "JPR", "uno");
            Entorno.Ejecutar(entorno.Corp, Insertar, "A2", "JPR", "dos");
            // B1 belongs to another user, so its absence from the expected result shows that only
            // the current user's requests are copied.
            Entorno.Ejecutar(entorno.Corp, Insertar, "B1", "OTRO", "de otro");
            // Set before the form is built, since the sync copies the requests of the user in
            // gUsuario.
            gUsuario = CLS_USUARIO.GetUsuaurioByInicialesDbPass("JPR");

            using (var pantalla = new Pantalla(() => new xSPA100010()))
            {
                pantalla.Pulsar("SincronizarbarButtonItem");
                // A single collected message means the run reported no error before finishing.
                Assert.Equal(new[] { "Proceso Finalizado." }, Contestador.Esperar("Proceso Finalizado."));
                Assert.Equal(new[] { "A1 JPR uno 2024-01-31", "A2 JPR dos 2024-01-31" }, Solicitudes(entorno.Sistema));

                // The second round edits A1 and adds A3; the expected result shows that existing
                // rows are updated in place and new ones appended, without duplicating A1 or A2.
                Entorno.Ejecutar(entorno.Corp, "UPDATE dbSolicitudUsuario SET Mensaje = 'uno bis' WHERE IdInterno = 'A1'");
                Entorno.Ejecutar(entorno.Corp, Insertar, "A3", "JPR", "tres");
                pantalla.Pulsar("SincronizarbarButtonItem");
                Contestador.Esperar("Proceso Finalizado.");
                Assert.Equal(new[] { "A1 JPR uno bis 2024-01-31", "A2 JPR dos 2024-01-31", "A3 JPR tres 2024-01-31" }, Solicitudes(entorno.Sistema));
            }
        }

        [Fact]
        public void Sincronizar_SinConfiguracionCorporativa_AvisaElErrorYNoCopia()
        {
            var entorno = new Entorno(conCorporativa: false);
            gUsuario = CLS_USUARIO.GetUsuaurioByInicialesDbPass("JPR");

            using (var pantalla = new Pantalla(() => new xSPA100010()))
            {
                pantalla.Pulsar("SincronizarbarButtonItem");
                string[] mensajes = Contestador.Esperar("Proceso Finalizado.");

                // Two messages: the load error first and then the end message, so the process
                // still reports that it finished after the failure.
                Assert.Equal(2, mensajes.Length);
                Assert.StartsWith("LoadData: CLS_Config99.Read: No se encontró el archivo", mensajes[0]);
                Assert.Contains("MinetraCorp.sys", mensajes[0]);
                Assert.Empty(Solicitudes(entorno.Sistema));
            }
        }

        [Theory]
        [InlineData("JPR", 0, "")]
        [InlineData("XYZ", 1, "No se encontro el usuario [XYZ].")]
        public void Programa_LeeLaConfiguracion_CargaElUsuarioYAbreLaPantalla(string iniciales, int codigo, string mensaje)
        {
            var entorno = new Entorno();
            Pantalla.EnHilo(() => { });     // el hilo de interfaz de las pruebas existe antes que el del programa
            // Main is non-public and static, so it is reached by reflection; its arguments are the
            // form name, the user initials and the environment folder.
            MethodInfo main = typeof(xSPA100010).Assembly.GetType("SATProcessWinForm.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            Contestador.Cerrar = "xSPA100010";
            // Setting Cerrar lets Contestador close the xSPA100010 window when it shows, so Main
            // can return; this Tomar drains whatever earlier activity left.
            Contestador.Tomar();

            // El programa corre en su propio hilo, como un proceso nuevo.
            object resultado = null;
            var programa = new Thread(() => resultado = main.Invoke(null, new object[] { new[] { "xSPA100010", iniciales, entorno.Carpeta } }));
            programa.Start();
            Assert.True(programa.Join(30000));
            // Gives the program's thread a moment after Main returns, before Cerrar is cleared and
            // the messages and closed windows are collected.
            Thread.Sleep(100);
            Contestador.Cerrar = null;
            var (mensajes, cerradas) = Contestador.Tomar();

            // Known initials return 0, open (and so close) the window and leave gUsuario set;
            // unknown ones return 1 with only the not-found message and leave gUsuario null.
            Assert.Equal(codigo, resultado);
            Assert.Equal(codigo == 0, cerradas.Contains("xSPA100010"));
            Assert.Equal(codigo == 0 ? new string[0] : new[] { mensaje }, mensajes);
            Assert.Contains(entorno.Sistema, CONFIG.SystemConnectionString);
            Assert.Equal(codigo == 0 ? "JPR" : null, gUsuario?.Iniciales);
        }

        [Fact]
        public void FireEvent_LlegaAlHiloDeLaPantallaAntesDeSeguir()
        {
            // Ids start at 0 so a handler that never ran stays distinguishable, and -1 marks an
            // event that arrived with the wrong step.
            int hiloPantalla = 0, hiloTrabajo = 0, hiloAviso = 0;
            bool avisadoAlVolver = false;
            var cerrada = new ManualResetEventSlim();
            Form form = null;
            Pantalla.EnHilo(() => form = new Form());
            form.FormClosed += (s, e) => cerrada.Set();
            form.Load += (s, e) =>
            {
                hiloPantalla = Thread.CurrentThread.ManagedThreadId;
                // Built inside Load on the form's thread; the asserts then require its handler to
                // run on that thread rather than on the worker's.
                var callBack = new CLS_BackgroundCallBack();
                callBack.GralCallBack += (o, r) => hiloAviso = r.Response.StepCustom == "PASO" ? Thread.CurrentThread.ManagedThreadId : -1;
                callBack.RunMethod(new Thread(() =>
                {
                    hiloTrabajo = Thread.CurrentThread.ManagedThreadId;
                    callBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "PASO" });
                    // Read as soon as FireEvent returns, so it is true only if the handler had
                    // already run, meaning FireEvent waits for delivery.
                    avisadoAlVolver = hiloAviso != 0;
                    // The worker closes the form through BeginInvoke, and FormClosed then releases
                    // the wait in the test.
                    form.BeginInvoke(new Action(form.Close));
                }));
            };
            // Shown on the tests' UI thread, so Load and the callback setup run there.
            Pantalla.EnHilo(form.Show);

            Assert.True(cerrada.Wait(30000));
            Assert.Equal(hiloPantalla, hiloAviso);
            Assert.NotEqual(hiloTrabajo, hiloAviso);
            Assert.True(avisadoAlVolver);
        }
    }
}
