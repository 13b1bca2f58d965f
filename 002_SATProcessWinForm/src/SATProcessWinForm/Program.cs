using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.Classes;
using System;
using System.Linq;
using System.Windows.Forms;
using static LORVAVEX.PROCNASA.GLOBAL;

namespace SATProcessWinForm
{
    /// <summary>
    /// Arranque del programa: SATProcessWinForm.exe PANTALLA INICIALES [CARPETA_CONFIGURACION].
    /// Lee la configuración Lorvavex (y deja lista la corporativa, MinetraCorp) de la carpeta dada o de la del
    /// programa, carga el usuario por sus iniciales y abre la pantalla con ese nombre de clase.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                if (args.Length < 2)
                    throw new ArgumentException("Uso: SATProcessWinForm.exe PANTALLA INICIALES [CARPETA_CONFIGURACION]");

                string folder = args.Length > 2 ? args[2] : AppDomain.CurrentDomain.BaseDirectory;
                CONFIG = new CLS_Config99("Lorvavex", folder);
                CONFIG.Read();
                // La configuración corporativa se lee cuando una pantalla la necesita.
                CONFIG_CORP = new CLS_Config99("MinetraCorp", folder);

                gUsuario = CLS_USUARIO.GetUsuaurioByInicialesDbPass(args[1]);
                if (gUsuario == null)
                    throw new Exception("No se encontro el usuario [" + args[1] + "].");

                Type screen = typeof(Program).Assembly.GetTypes().FirstOrDefault(t => typeof(Form).IsAssignableFrom(t) && !t.IsAbstract && t.Name == args[0]);
                if (screen == null)
                    throw new Exception("No existe la pantalla [" + args[0] + "].");

                Application.Run((Form)Activator.CreateInstance(screen));
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                MessageBox.Show(ex.Message, @"Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return 1;
            }
        }
    }
}
