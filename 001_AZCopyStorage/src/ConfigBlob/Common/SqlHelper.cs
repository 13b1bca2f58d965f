using System;
using System.Data;
using System.Data.SqlClient;

namespace AZCopyStorage.ConfigBlob.Common
{
    /// <summary>
    /// Esta clase es para la ejecución de sentencias SQL
    /// </summary>
    class SqlHelper
    {
        /// <summary>
        /// Método para ejecutar un query sql retornando una tabla
        /// </summary>
        /// <param name="query">query a ejecutar</param>
        /// <param name="connectionString">connectionString</param>
        /// <returns>una tabla con los datos del query</returns>
        public static DataTable ExecuteDataTable(string query, string connectionString)
        {
            // Every method wraps errors in a plain Exception with the message, so callers cannot
            // catch SqlException by type.
            try {
                ValidateParameters(query, connectionString);

                using (SqlConnection sqlConnection = new SqlConnection(connectionString)) {
                    sqlConnection.Open();
                    using (SqlCommand sqlCommand = new SqlCommand(query, sqlConnection)) {
                        // CommandTimeout is in seconds, so 999 allows about 16.6 minutes per
                        // command.
                        sqlCommand.CommandTimeout = 999;
                        DataTable dataTable = new DataTable();
                        // The adapter is not disposed; it uses the already open connection and
                        // leaves it open.
                        new SqlDataAdapter(sqlCommand).Fill(dataTable);
                        return dataTable;
                    }
                }
            }
            catch (Exception e)
            {
                // The message includes the full query text, which is also written to the console.
                var errorMessage = "Error: " + e.Message + ". Al intentar ejecutar el siguiente query: " + query + " - ExecuteDataTable";
                Console.WriteLine(errorMessage);
                throw new Exception(errorMessage);
            }
        }

        /// <summary>
        /// Método para ejecutar un query sql retornando una tabla
        /// </summary>
        /// <param name="query">query a ejecutar</param>
        /// <param name="transaction">transaccion</param>
        /// <returns>una tabla con los datos del query</returns>
        public static DataTable ExecuteDataTable(string query, SqlTransaction transaction)
        {
            try
            {
                ValidateParameters(query, transaction);

                // The command must be given both the transaction's connection and the transaction,
                // or SqlClient rejects it.
                using (SqlCommand sqlCommand = new SqlCommand(query, transaction.Connection, transaction))
                {
                    sqlCommand.CommandTimeout = 999;
                    DataTable dataTable = new DataTable();
                    new SqlDataAdapter(sqlCommand).Fill(dataTable);
                    return dataTable;
                }
            }
            catch (Exception e)
            {
                var errorMessage = "Error: " + e.Message + ". Al intentar ejecutar el siguiente query: " + query + " - ExecuteDataTable";
                Console.WriteLine(errorMessage);
                throw new Exception(errorMessage);
            }
        }

        /// <summary>
        /// Método que recibe un query y el connection string
        /// </summary>
        /// <param name="query">query a ejecutar</param>
        /// <param name="connectionString">cadena de conexión</param>
        public static void ExecuteNonQuery(string query, string connectionString)
        {
            try
            {
                ValidateParameters(query, connectionString);

                // The connection is opened before being attached, and is closed when its using
                // block ends, before the command is disposed.
                using (SqlCommand sqlCommand = new SqlCommand(query))
                {
                    using (SqlConnection sqlConnection = new SqlConnection(connectionString))
                    {
                        sqlConnection.Open();
                        sqlCommand.Connection = sqlConnection;
                        sqlCommand.CommandTimeout = 999;
                        sqlCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                string errorMessage = $"Error: {e.Message}";
                Console.WriteLine(errorMessage);
                throw new Exception(errorMessage);
            }
        }

        /// <summary>
        /// Método que recibe un query y el transaction
        /// </summary>
        /// <param name="query">query a ejecutar</param>
        /// <param name="transaction">transaccion</param>
        public static void ExecuteNonQuery(string query, SqlTransaction transaction)
        {
            try
            {
                ValidateParameters(query, transaction);

                using (SqlCommand sqlCommand = new SqlCommand(query, transaction.Connection, transaction))
                {
                    sqlCommand.CommandTimeout = 999;
                    sqlCommand.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                string errorMessage = $"Error: {e.Message}";
                Console.WriteLine(errorMessage);
                throw new Exception(errorMessage);
            }
        }

        /// <summary>
        /// Método que recibe un query y el connection string
        /// </summary>
        /// <param name="query">query a ejecutar</param>
        /// <param name="connectionString">cadena de conexión</param>
        /// <returns>Retorna un valor X - Solo hace la ejecucion que realice el primer query que se pone en el campo de Query</returns>
        public static object ExecuteScalar(string query, string connectionString)
        {
            try {
                ValidateParameters(query, connectionString);

                using (SqlCommand sqlCommand = new SqlCommand(query))
                {
                    using (SqlConnection sqlConnection = new SqlConnection(connectionString))
                    {
                        sqlConnection.Open();
                        sqlCommand.Connection = sqlConnection;
                        sqlCommand.CommandTimeout = 999;
                        return sqlCommand.ExecuteScalar();
                    }
                }
            }
            catch (Exception e)
            {
                // The query text is not included here, unlike ExecuteDataTable.
                var errorMessage = "Error: " + e.Message + " - ExecuteScalar";
                Console.WriteLine(errorMessage);
                throw new Exception(errorMessage);
            }
        }

        /// <summary>
        /// Método que recibe un query y el connection string
        /// </summary>
        /// <param name="command">comando sql</param>
        /// <param name="connectionString">cadena de conexión</param>
        /// <returns>Retorna un valor X</returns>
        public static object ExecuteScalar(SqlCommand command, string connectionString)
        {
            try {
                // The null check on command only guards the validation; a null command still fails
                // at the next line after validation passes.
                ValidateParameters(command?.CommandText, connectionString);

                // The caller's command is reused and left pointing at this connection, which is
                // closed on return.
                using (SqlConnection sqlConnection = new SqlConnection(connectionString)) {
                    sqlConnection.Open();
                    command.Connection = sqlConnection;
                    command.CommandTimeout = 999;
                    return command.ExecuteScalar();
                }
            }
            catch (Exception e)
            {
                var errorMessage = "Error: " + e.Message + " - ExecuteScalar";
                Console.WriteLine(errorMessage);
                throw new Exception(errorMessage);
            }
        }

        /// <summary>
        /// Método que recibe un query y el transaction
        /// </summary>
        /// <param name="query">query a ejecutar</param>
        /// <param name="transaction">transaccion</param>
        /// <returns>Retorna un valor X - Solo hace la ejecucion que realice el primer query que se pone en el campo de Query</returns>
        public static object ExecuteScalar(string query, SqlTransaction transaction)
        {
            // This overload skips ValidateParameters, so a null transaction fails with a
            // NullReferenceException wrapped in the generic message.
            try
            {
                using (SqlCommand sqlCommand = new SqlCommand(query, transaction.Connection, transaction))
                {
                    sqlCommand.CommandTimeout = 999;
                    return sqlCommand.ExecuteScalar();
                }
            }
            catch (Exception e)
            {
                var errorMessage = "Error: " + e.Message + " - ExecuteScalar";
                Console.WriteLine(errorMessage);
                throw new Exception(errorMessage);
            }
        }

        /// <summary>
        /// Null and empty are both rejected; whitespace-only values pass.
        /// </summary>
        private static void ValidateParameters(string query, string connectionString) {
            if (string.IsNullOrEmpty(query) || string.IsNullOrEmpty(connectionString)) {
                throw new Exception("No recibí los parámetros completos.");
            }
        }

        private static void ValidateParameters(string query, SqlTransaction transaction) {
            if (string.IsNullOrEmpty(query) || transaction == null) {
                throw new Exception("No recibí los parámetros completos.");
            }
        }
    }
}
