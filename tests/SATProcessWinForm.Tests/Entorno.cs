using AZCopyStorage.ConfigBlob.Common;
using LORVAVEX.PROCNASA.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;
using static LORVAVEX.PROCNASA.GLOBAL;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SATProcessWinForm.Tests
{
    /// <summary>
    /// Bases nuevas en el sustituto de SQL Server (127.0.0.1,14330) y su carpeta de configuración (Lorvavex.sys y,
    /// si se pide, MinetraCorp.sys), ya leída en CONFIG y CONFIG_CORP.
    /// </summary>
    internal class Entorno
    {
        public const string Servidor = "127.0.0.1,14330";
        private readonly string sufijo = Guid.NewGuid().ToString("N").Substring(0, 8);

        public string Carpeta { get; }
        public string Sistema => "SIS" + sufijo;
        public string Corp => "CORP" + sufijo;
        public string Pass => "PASS" + sufijo;

        public Entorno(bool conCorporativa = true)
        {
            Carpeta = Path.Combine(Environment.GetEnvironmentVariable("TEST_DATA_DIR") ?? Path.GetTempPath(), "SATProcessWinForm", sufijo);
            Directory.CreateDirectory(Carpeta);
            Sys("Lorvavex", "Server", Servidor, "Username", "sa", "Password", "sa", "DbSystem", Sistema,
                "ServerPassword", Servidor, "UsernamePassword", "sa", "PasswordPassword", "sa", "DbPassword", Pass);
            if (conCorporativa)
                Sys("MinetraCorp", "Server", Servidor, "Username", "sa", "Password", "sa", "DbSystem", Corp);

            Ejecutar(Pass, Esquema("dbTABPASS"));
            Ejecutar(Pass, "INSERT INTO dbTABPASS (INICPW, NOMBREPW, PASET) VALUES (@p0, 'Juan Pérez', 'x')", "JPR");
            Ejecutar(Sistema, Esquema("dbSolicitudUsuario"));
            Ejecutar(Corp, Esquema("dbSolicitudUsuario"));

            CONFIG = new CLS_Config99("Lorvavex", Carpeta);
            CONFIG.Read();
            CONFIG_CORP = new CLS_Config99("MinetraCorp", Carpeta);
        }

        private void Sys(string nombre, params string[] llavesValores)
        {
            var adds = Enumerable.Range(0, llavesValores.Length / 2).Select(i => new XElement("add",
                new XAttribute("key", llavesValores[2 * i]), new XAttribute("value", AESHelper.Encrypt(llavesValores[2 * i + 1]))));
            File.WriteAllText(Path.Combine(Carpeta, nombre + ".sys"), new XElement("configuration", adds).ToString());
        }

        private static string Esquema(string tabla) => File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", tabla + ".sql"));

        public static string Conexion(string baseDatos) => "Data Source=" + Servidor + ";Initial Catalog=" + baseDatos + ";User ID=sa;Password=sa";

        public static void Ejecutar(string baseDatos, string sql, params object[] valores)
        {
            using (var conexion = new SqlConnection(Conexion(baseDatos)))
            using (var comando = new SqlCommand(sql, conexion))
            {
                for (int i = 0; i < valores.Length; i++)
                    comando.Parameters.AddWithValue("@p" + i, valores[i]);
                conexion.Open();
                comando.ExecuteNonQuery();
            }
        }

        public static DataTable Consultar(string baseDatos, string sql)
        {
            using (var adaptador = new SqlDataAdapter(sql, Conexion(baseDatos)))
            {
                var tabla = new DataTable();
                adaptador.Fill(tabla);
                return tabla;
            }
        }
    }

    /// <summary>
    /// Contesta, desde su propio hilo, los mensajes (MessageBox) que se muestren en cualquier hilo, guardando su
    /// texto; también cierra las pantallas de la clase que se le diga en cuanto aparecen. Uno para todas las pruebas.
    /// </summary>
    internal static class Contestador
    {
        private static readonly List<string> mensajes = new List<string>();
        private static readonly List<string> cerradas = new List<string>();
        private static readonly HashSet<Form> contestadas = new HashSet<Form>();

        /// <summary>Clase de las pantallas que se cierran al aparecer.</summary>
        public static string Cerrar { get; set; }

        static Contestador()
        {
            new Thread(Contestar) { IsBackground = true }.Start();
        }

        private static void Contestar()
        {
            while (true)
            {
                Thread.Sleep(50);
                Form[] abiertas;
                try { abiertas = Application.OpenForms.Cast<Form>().ToArray(); }
                catch (InvalidOperationException) { continue; }
                foreach (Form f in abiertas.Where(f => f.IsHandleCreated && f.Visible && !contestadas.Contains(f)))
                {
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        // Texto del mensaje en la caja de Mono.
                        string texto = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                        lock (mensajes) mensajes.Add(texto);
                        contestadas.Add(f);
                        f.Invoke(new Action(f.Close));
                    }
                    else if (f.GetType().Name == Cerrar)
                    {
                        lock (mensajes) cerradas.Add(f.GetType().Name);
                        contestadas.Add(f);
                        f.Invoke(new Action(f.Close));
                    }
                }
            }
        }

        /// <summary>Mensajes contestados y pantallas cerradas desde la última vez; los olvida.</summary>
        public static (string[] Mensajes, string[] Cerradas) Tomar()
        {
            lock (mensajes)
            {
                var tomados = (mensajes.ToArray(), cerradas.ToArray());
                mensajes.Clear();
                cerradas.Clear();
                return tomados;
            }
        }

        /// <summary>Espera a que se haya contestado el mensaje con ese texto; devuelve los contestados y los olvida.</summary>
        public static string[] Esperar(string texto)
        {
            for (int i = 0; i < 600; i++, Thread.Sleep(50))
                lock (mensajes)
                    if (mensajes.Contains(texto))
                        return Tomar().Mensajes;
            throw new TimeoutException("No apareció el mensaje " + texto + "; hubo: " + string.Join(" | ", Tomar().Mensajes));
        }
    }

    /// <summary>
    /// Abre una pantalla en el hilo de interfaz de las pruebas; el Contestador contesta sus mensajes. Todas las
    /// pantallas comparten un solo hilo, como en el programa: el contexto de sincronización de WinForms en Mono
    /// entrega cada aviso al primer hilo de interfaz del proceso.
    /// </summary>
    internal sealed class Pantalla : IDisposable
    {
        private static readonly Control Hilo = IniciarHilo();

        public Form Form { get; private set; }

        /// <summary>Hilo con su ciclo de mensajes, el primero que usa WinForms en el proceso.</summary>
        public static Control IniciarHilo()
        {
            Control marshal = null;
            var listo = new ManualResetEventSlim();
            var hilo = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                marshal = new Control();
                marshal.CreateControl();
                // El puntero va a una esquina: una ventana de otro hilo (un mensaje del trabajo en segundo plano)
                // que aparece bajo el puntero arranca en Mono el temporizador de "hover", que es del primer hilo.
                Cursor.Position = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.Right - 1, Screen.PrimaryScreen.Bounds.Bottom - 1);
                listo.Set();
                Application.Run();
            }) { IsBackground = true };
            hilo.SetApartmentState(ApartmentState.STA);
            hilo.Start();
            listo.Wait();
            return marshal;
        }

        public static void EnHilo(Action accion) => Hilo.Invoke(accion);

        public Pantalla(Func<Form> crear)
        {
            var mostrada = new ManualResetEventSlim();
            EnHilo(() =>
            {
                Form = crear();
                Form.Shown += (s, e) => mostrada.Set();
                Form.Show();
            });
            Assert.True(mostrada.Wait(30000), "La pantalla no se mostró");
            Contestador.Tomar();
        }

        /// <summary>Pulsa, en el hilo de la pantalla, el botón de la cinta con ese nombre.</summary>
        public void Pulsar(string boton)
        {
            EnHilo(() => ((Button)Form.Controls.Find(boton, true).Single()).PerformClick());
        }

        public void Dispose()
        {
            EnHilo(Form.Close);
        }
    }
}
