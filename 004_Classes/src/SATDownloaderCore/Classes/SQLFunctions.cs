/*
 * Runs SQL text against the company database named by Global.EbookConnectionString, or against a
 * given connection for scalars. Each call opens a fresh connection and disposes it before
 * returning.
 */
using System.Data;
using System.Data.SqlClient;

namespace SATDownloaderCore.Classes
{
    /// <summary>
    /// Consultas sobre la base de la empresa (Global.EbookConnectionString) o sobre la conexión indicada.
    /// </summary>
    public static class SQLFunctions
    {
        public static object ExecuteScalar(string sql)
        {
            return ExecuteScalar(sql, Global.EbookConnectionString);
        }

        public static object ExecuteScalar(string sql, string connectionString)
        {
            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                connection.Open();
                // Returns the first column of the first row, or null when the query yields no
                // rows.
                return command.ExecuteScalar();
            }
        }

        public static DataTable ExecuteDataTable(string sql)
        {
            var table = new DataTable();
            using (var adapter = new SqlDataAdapter(sql, Global.EbookConnectionString))
            {
                // Fill opens and closes the connection itself.
                adapter.Fill(table);
            }
            return table;
        }
    }
}
