using System.Drawing;

namespace SATProcessWinForm.Properties
{
    /// <summary>
    /// Recursos del programa de escritorio. Las imágenes de los botones no vinieron con el código: cada una es una
    /// imagen en blanco del tamaño de un botón grande de la cinta.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Imagen del botón "Exportar a Excel".
        /// </summary>
        internal static Bitmap _2
        {
            get { return new Bitmap(32, 32); }
        }

        /// <summary>
        /// Imagen del botón "Ver Faltantes".
        /// </summary>
        internal static Bitmap Order
        {
            get { return new Bitmap(32, 32); }
        }

        /// <summary>
        /// Archivo XML de la configuración del monitor de solicitudes (MonitorSAT) que edita CTRL_ConfigMonitor, en la
        /// carpeta de trabajo del programa.
        /// </summary>
        internal static string ConfigMonitorSatFileName
        {
            get { return "MonitorSAT.xml"; }
        }
    }
}
