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
        /// El inicio del día de la fecha (00:00:00).
        /// </summary>
        public static DateTime GetFlatStartDate(DateTime Date)
        {
            return Date.Date;
        }

        /// <summary>
        /// El último segundo del día de la fecha (23:59:59).
        /// </summary>
        public static DateTime GetFlatEndDate(DateTime Date)
        {
            return Date.Date.AddDays(1).AddSeconds(-1);
        }

        /// <summary>
        /// True si el texto guardado del procedimiento en la base no es el del script (sin contar espacios al inicio y
        /// al final).
        /// </summary>
        public static bool StoredProcedureRequiresUpdate(string Name, string Text, string ConnectionString)
        {
            using (System.Data.SqlClient.SqlConnection connection = new System.Data.SqlClient.SqlConnection(ConnectionString))
            using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand("SELECT OBJECT_DEFINITION(OBJECT_ID(@Name))", connection))
            {
                command.Parameters.AddWithValue("@Name", Name);
                connection.Open();
                object stored = command.ExecuteScalar();
                return stored == null || stored == DBNull.Value || stored.ToString().Trim() != Text.Trim();
            }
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
