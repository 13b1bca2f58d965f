/*
 * Writes one entry to the system database's dbBitacora table per call, opening and closing its own
 * connection.
 */
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.Classes;
using System;
using System.Data.SqlClient;

namespace LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer
{
    /// <summary>
    /// Bitácora del marco (dbBitacora de la base del sistema): quién, cuándo, qué tipo, el mensaje y la clave del proceso.
    /// </summary>
    public class CLS_Bitacora
    {
        public void PushBitacora(CLS_USUARIO Usuario, CLS_BitacoraInfo.eType Tipo, string Mensaje, string Clave)
        {
            using (SqlConnection connection = new SqlConnection(GLOBAL.CONFIG.SystemConnectionString))
            using (SqlCommand command = new SqlCommand("INSERT INTO dbBitacora (Fecha, Usuario, Tipo, Mensaje, Clave) VALUES (@Fecha, @Usuario, @Tipo, @Mensaje, @Clave)", connection))
            {
                command.Parameters.AddWithValue("@Fecha", DateTime.Now);
                // A null user is stored as NULL, while a null message or key becomes an empty
                // string, so of the text columns only Usuario can be NULL.
                command.Parameters.AddWithValue("@Usuario", (object)Usuario?.Iniciales ?? DBNull.Value);
                // Tipo is stored as the enum's integer value, so renumbering eType changes how
                // stored rows read.
                command.Parameters.AddWithValue("@Tipo", (int)Tipo);
                command.Parameters.AddWithValue("@Mensaje", Mensaje ?? string.Empty);
                command.Parameters.AddWithValue("@Clave", Clave ?? string.Empty);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
