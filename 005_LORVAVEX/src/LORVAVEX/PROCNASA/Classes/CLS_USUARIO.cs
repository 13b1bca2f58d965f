using System.Data;
using System.Data.SqlClient;
using static LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.PROCNASA.Classes
{
    /// <summary>
    /// Usuario del sistema (tabla de contraseñas).
    /// </summary>
    public class CLS_USUARIO
    {
        #region Properties
        public string Iniciales { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        #endregion

        #region Funciones
        /// <summary>
        /// Usuario con esas iniciales en la tabla dbTABPASS de la base de contraseñas (CONFIG.PassConnectionString);
        /// null si no existe. Se entra con las iniciales, y la contraseña es la guardada (PASET).
        /// </summary>
        public static CLS_USUARIO GetUsuaurioByInicialesDbPass(string Iniciales)
        {
            return GetUsuarioByIniciales(Iniciales, CONFIG.PassConnectionString);
        }

        /// <summary>
        /// Usuario con esas iniciales en la tabla dbTABPASS de la base dada; null si no existe.
        /// </summary>
        internal static CLS_USUARIO GetUsuarioByIniciales(string Iniciales, string ConnectionString)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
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
        /// Todos los usuarios de la tabla dbTABPASS (columnas INICPW y NOMBREPW), ordenados por sus iniciales.
        /// </summary>
        public static DataTable GetAllUsuarioDbPass()
        {
            return GetAllUsuarios(CONFIG.PassConnectionString);
        }

        /// <summary>
        /// Todos los usuarios de la tabla dbTABPASS de la base dada (INICPW y NOMBREPW), ordenados por sus iniciales.
        /// </summary>
        internal static DataTable GetAllUsuarios(string ConnectionString)
        {
            using (SqlDataAdapter adapter = new SqlDataAdapter("SELECT INICPW, NOMBREPW FROM dbTABPASS ORDER BY INICPW", ConnectionString))
            {
                DataTable table = new DataTable("dbTABPASS");
                adapter.Fill(table);
                return table;
            }
        }
        #endregion
    }
}
