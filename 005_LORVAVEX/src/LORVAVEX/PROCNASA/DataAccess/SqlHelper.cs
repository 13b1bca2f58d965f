using System;
using System.Data;
using System.Data.SqlClient;

namespace LORVAVEX.PROCNASA.DataAccess
{
    /// <summary>
    /// Ejecución de sentencias SQL sobre SQL Server. Cada llamada abre y cierra su propia conexión;
    /// TimeOut es el tiempo límite del comando en segundos (0 sin límite).
    /// </summary>
    public static class SqlHelper
    {
        /// <summary>
        /// Construye la cadena de conexión con usuario y contraseña de SQL Server.
        /// </summary>
        public static string BuildSQLConnectionString(string Server, string User, string Password, string DataBase)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder()
            {
                DataSource = Server,
                UserID = User,
                Password = Password,
                InitialCatalog = DataBase
            };
            return builder.ConnectionString;
        }

        /// <summary>
        /// True si el procedimiento almacenado existe en la base indicada o, sin ella, en la del sistema (GLOBAL.CONFIG).
        /// </summary>
        public static bool StoreProcedureExists(string Name, string ConnectionString = null)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString ?? GLOBAL.CONFIG.SystemConnectionString))
            using (SqlCommand command = new SqlCommand("SELECT COUNT(*) FROM sys.procedures WHERE name = @Name", connection))
            {
                command.Parameters.AddWithValue("@Name", Name);
                connection.Open();
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Ejecuta la consulta y devuelve su primer conjunto de resultados.
        /// </summary>
        public static DataTable ExecuteDatatable(string Query, string ConnectionString, int TimeOut = 30)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnectionString))
                using (SqlCommand command = new SqlCommand(Query, connection) { CommandTimeout = TimeOut })
                {
                    connection.Open();
                    DataTable table = new DataTable();
                    new SqlDataAdapter(command).Fill(table);
                    return table;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("ExecuteDatatable: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Ejecuta la consulta y devuelve la primera columna del primer renglón (null si no hay).
        /// </summary>
        public static object ExecuteScalar(string Query, string ConnectionString, int TimeOut = 30)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnectionString))
                using (SqlCommand command = new SqlCommand(Query, connection) { CommandTimeout = TimeOut })
                {
                    connection.Open();
                    return command.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("ExecuteScalar: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Ejecuta la sentencia y devuelve el número de renglones afectados.
        /// </summary>
        public static int ExecuteNonQuery(string Query, string ConnectionString, int TimeOut = 30)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnectionString))
                using (SqlCommand command = new SqlCommand(Query, connection) { CommandTimeout = TimeOut })
                {
                    connection.Open();
                    return command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("ExecuteNonQuery: {0}", ex.Message));
            }
        }
    }
}
