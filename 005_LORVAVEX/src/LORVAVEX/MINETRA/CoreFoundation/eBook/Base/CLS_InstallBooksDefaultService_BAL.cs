using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Text;
using static LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.Base
{
    /// <summary>
    /// Libros por omisión que usa el servicio: baja del servidor de descargas (Settings.DefaultCatalogsUrl) los
    /// catálogos del SAT, cada uno un CSV con encabezado, y los deja como tablas de la base del sistema con el
    /// contenido que trae el servidor.
    /// </summary>
    public class CLS_InstallBooksDefaultService_BAL
    {
        #region Properties
        /// <summary>
        /// Base donde quedan los catálogos; vacía, la del sistema (CONFIG.SystemConnectionString).
        /// </summary>
        public string ConnectionString { get; set; }
        #endregion

        #region Constructor
        public CLS_InstallBooksDefaultService_BAL(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Baja la lista de catálogos y cada catálogo; crea la tabla que falte (una columna de texto por columna del
        /// CSV) y reemplaza sus renglones.
        /// </summary>
        public void DownloadDefaultCatalogs()
        {
            string connectionString = string.IsNullOrWhiteSpace(ConnectionString) ? CONFIG.SystemConnectionString : ConnectionString;
            Uri baseUri = new Uri(SATProcessCore.Properties.Settings.Default.DefaultCatalogsUrl);

            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                string[] catalogs = client.DownloadString(baseUri).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string catalog in catalogs)
                {
                    string[] lines = client.DownloadString(new Uri(baseUri, catalog)).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    SaveCatalog(connection, System.IO.Path.GetFileNameWithoutExtension(catalog), lines);
                }
            }
        }

        private static void SaveCatalog(SqlConnection connection, string table, string[] lines)
        {
            string[] columns = lines[0].Split(',').Select(x => x.Trim()).ToArray();
            string tableName = "[" + table.Replace("]", "]]") + "]";
            string columnNames = string.Join(", ", columns.Select(x => "[" + x.Replace("]", "]]") + "]"));

            using (SqlTransaction transaction = connection.BeginTransaction())
            {
                using (SqlCommand exists = new SqlCommand("SELECT COUNT(*) FROM sys.tables WHERE name = @name", connection, transaction))
                {
                    exists.Parameters.AddWithValue("@name", table);
                    if (Convert.ToInt32(exists.ExecuteScalar()) == 0)
                    {
                        string create = "CREATE TABLE " + tableName + " (" + string.Join(", ", columns.Select(x => "[" + x.Replace("]", "]]") + "] NVARCHAR(250) NULL")) + ")";
                        new SqlCommand(create, connection, transaction).ExecuteNonQuery();
                    }
                }

                new SqlCommand("DELETE FROM " + tableName, connection, transaction).ExecuteNonQuery();

                string insert = "INSERT INTO " + tableName + " (" + columnNames + ") VALUES (" + string.Join(", ", columns.Select((x, i) => "@p" + i)) + ")";
                foreach (string line in lines.Skip(1))
                {
                    string[] values = line.Split(',');
                    using (SqlCommand command = new SqlCommand(insert, connection, transaction))
                    {
                        for (int i = 0; i < columns.Length; i++)
                            command.Parameters.AddWithValue("@p" + i, i < values.Length ? (object)values[i].Trim() : DBNull.Value);
                        command.ExecuteNonQuery();
                    }
                }
                transaction.Commit();
            }
        }
        #endregion
    }
}
