using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using AZCopyStorage.ConfigBlob.Entities;
using AZCopyStorage.Properties;

namespace AZCopyStorage.ConfigBlob.Common
{
    /// <summary>
    /// Reads storage settings for a book and field, using either its own connection string or a
    /// caller's open transaction.
    /// </summary>
    public class ConfigHelper
    {
        private const string _typeColumnName = "Type";
        private const string _connectionStringColumnName = "ConnectionString";
        private const string _containerColumnName = "ContainerName";
        private const string _logColumnName = "LogTableName";
        private const string _defaultFilesLogTable = "StorageFiles";
        private readonly string _connectionString;
        private readonly SqlTransaction _transaction;

        /// <summary>
        /// Crear instancia de ConfigHelper
        /// </summary>
        /// <param name="connectionString">Cadena de conexion</param>
        public ConfigHelper(string connectionString) {
            this._connectionString = connectionString;
        }

        /// <summary>
        /// Crear instancia de ConfigHelper
        /// </summary>
        /// <param name="transaction">Transaccion</param>
        public ConfigHelper(SqlTransaction transaction) {
            this._transaction = transaction;
        }

        /// <summary>
        /// Obtener la configuracion del método de almacenamiento
        /// </summary>
        /// <param name="filterConnection">Instancia de FilterConnection</param>
        /// <returns>Instancia de DocumentConnection</returns>
        public DocumentConnection GetOrDefaultConfiguration(FilterConnection filterConnection) {
            // The query is built by string formatting; text values go through EscapeSqlLiteral
            // because the template wraps them in single quotes, and BookId is an int so it needs
            // none.
            string query = string.Format(Resources.GetConnectionScript, filterConnection.BookId, EscapeSqlLiteral(filterConnection.FieldName), EscapeSqlLiteral(filterConnection.UserName));
            // With a transaction the read joins the caller's transaction, whose connection stays
            // open and owned by the caller.
            var result = this._transaction == null ? SqlHelper.ExecuteDataTable(query, _connectionString) : SqlHelper.ExecuteDataTable(query, this._transaction);
            return GetStorageConnection(result);
        }

        /// <summary>
        /// Escapar un valor para usarlo dentro de un literal de texto SQL
        /// </summary>
        /// <param name="value">Valor a escapar</param>
        /// <returns>Valor con las comillas simples duplicadas</returns>
        private static string EscapeSqlLiteral(string value) {
            // Doubles single quotes, e.g. O'Neil becomes O''Neil; null stays null.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Obtener los parámetros de conexión
        /// </summary>
        /// <param name="table">Instancia de DataTable</param>
        /// <returns>Instancia de DocumentConnection</returns>
        private DocumentConnection GetStorageConnection(DataTable table) {
            DocumentConnection result = new DocumentConnection();

            if (table?.Rows?.Count > 0) {
                var row = table.Rows[0];

                if (table.Columns.Contains(_typeColumnName) && row[_typeColumnName] != DBNull.Value && row[_typeColumnName] != null) {
                    // Enum.Parse accepts either a name or a number, e.g. "2" or "AZUREBLOB"; any
                    // other text throws.
                    result.Type = (DocumentConnection.ConnectionType)Enum.Parse(typeof(DocumentConnection.ConnectionType), row[_typeColumnName].ToString());
                }
                if (table.Columns.Contains(_connectionStringColumnName) && row[_connectionStringColumnName] != DBNull.Value && row[_connectionStringColumnName] != null) {
                    // The stored connection string is encrypted and is decrypted here with the
                    // default key and vector.
                    result.ConnectionString = AESHelper.Decrypt(row[_connectionStringColumnName].ToString());
                }
                if (table.Columns.Contains(_containerColumnName) && row[_containerColumnName] != DBNull.Value && row[_containerColumnName] != null) {
                    result.Container = row[_containerColumnName].ToString();
                }
                if (table.Columns.Contains(_logColumnName) && row[_logColumnName] != DBNull.Value && row[_logColumnName] != null) {
                    result.LogTableName = row[_logColumnName].ToString();
                }
            }

            return result;
        }
    }
}
