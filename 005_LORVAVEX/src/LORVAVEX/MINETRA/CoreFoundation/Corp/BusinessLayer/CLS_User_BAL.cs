using LORVAVEX.PROCNASA.Classes;
using System.Data;
using System.Data.SqlClient;
using static LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.CoreFoundation.Corp.BusinessLayer
{
    /// <summary>
    /// Usuarios de la base corporativa Minetra Corp (configuración MinetraCorp, CONFIG_CORP).
    /// </summary>
    public class CLS_User_BAL
    {
        /// <summary>
        /// Usuario con esas iniciales en la tabla dbTABPASS de la base corporativa; null si no existe. La
        /// configuración corporativa se lee la primera vez que se necesita.
        /// </summary>
        public static CLS_USUARIO GetUserByInitials(string Iniciales)
        {
            if (string.IsNullOrWhiteSpace(CONFIG_CORP.SystemConnectionString))
                CONFIG_CORP.Read();

            using (SqlConnection connection = new SqlConnection(CONFIG_CORP.SystemConnectionString))
            using (SqlCommand command = new SqlCommand("SELECT INICPW, PASET FROM dbTABPASS WHERE INICPW = @INICPW", connection))
            {
                command.Parameters.AddWithValue("@INICPW", Iniciales);
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;

                    string iniciales = reader["INICPW"] as string;
                    return new CLS_USUARIO { Iniciales = iniciales, Login = iniciales, Password = reader["PASET"] as string };
                }
            }
        }

        /// <summary>
        /// Usuarios de la base corporativa (tabla dbTABPASS): iniciales (INICPW) y nombre (NOMBREPW), por iniciales.
        /// </summary>
        public static DataTable GetAllUsers()
        {
            if (string.IsNullOrWhiteSpace(CONFIG_CORP.SystemConnectionString))
                CONFIG_CORP.Read();

            using (SqlDataAdapter adapter = new SqlDataAdapter("SELECT INICPW, NOMBREPW FROM dbTABPASS ORDER BY INICPW", CONFIG_CORP.SystemConnectionString))
            {
                DataTable table = new DataTable("dbTABPASS");
                adapter.Fill(table);
                return table;
            }
        }
    }
}
