using System;
using System.Diagnostics;

namespace SATProcessCore.Global
{
    /// <summary>
    /// Funciones de ServerZeroCore (003) con las formas en que las llaman los archivos de SATProcessCore y del
    /// servicio: un registro con categoría y la hora actual.
    /// </summary>
    public class Funciones : ServerZeroCore.Global.Funciones
    {
        /// <summary>
        /// Guarda el mensaje como informativo en el registro del día, precedido de su categoría.
        /// </summary>
        public static void Log(string Message, string Category)
        {
            Log(string.Format("[{0}] {1}", Category, Message), EventLogEntryType.Information);
        }

        /// <summary>
        /// Fecha y hora actuales del equipo.
        /// </summary>
        public static DateTime GetDateTimeNow()
        {
            return DateTime.Now;
        }
    }
}
