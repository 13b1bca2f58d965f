/*
 * Tests ConfigHelper.GetOrDefaultConfiguration against a SQL Server endpoint on loopback port
 * 14330. The constructor rebuilds both tables from the shared schema script before every test.
 * Alta then inserts a configuration row and its Books row and returns the new identity. Each test
 * reads the row back through a ConfigHelper built either from a connection string or from a live
 * transaction. Asserts checks that the stored encrypted connection string comes back decrypted and
 * that the other columns map onto DocumentConnection.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using AZCopyStorage.ConfigBlob.Common;
using AZCopyStorage.ConfigBlob.Entities;
using Xunit;

namespace AZCopyStorage.Tests
{
    /// <summary>
    /// ConfigHelper contra el sustituto de SQL Server (stubs/sqlserver) en 127.0.0.1,14330, con el esquema de 001.
    /// </summary>
    public class ConfigHelperTests
    {
        private const string Conexion = "Data Source=127.0.0.1,14330;Initial Catalog=AZCopyStorage_ConfigHelperTests;User ID=sa;Password=x;";
        private const string CadenaBlob = "DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;BlobEndpoint=http://127.0.0.1:10000/devstoreaccount1;";

        public ConfigHelperTests()
        {
            // Walks up from the test binary folder one parent at a time until the schema script
            // turns up. If no ancestor holds it, GetDirectoryName finally returns null and
            // Path.Combine throws, so the failure shows in the constructor.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "001_AZCopyStorage", "sql", "schema.sql")))
                dir = Path.GetDirectoryName(dir);
            using (var conn = new SqlConnection(Conexion))
            {
                conn.Open();
                // Drops both tables so the script recreates them empty. xUnit builds a new
                // instance per test, so no test sees another's rows and identities restart.
                new SqlCommand("DROP TABLE IF EXISTS Documents_Connections; DROP TABLE IF EXISTS Books;", conn).ExecuteNonQuery();
                new SqlCommand(File.ReadAllText(Path.Combine(dir, "001_AZCopyStorage", "sql", "schema.sql")), conn).ExecuteNonQuery();
            }
        }

        /// <summary>Da de alta un libro y su configuracion; regresa Books.Id.</summary>
        private static int Alta(SqlConnection conn, SqlTransaction tx, string usuario, object tipo)
        {
            // Both inserts share @BookId and @FieldName. SCOPE_IDENTITY() returns the identity of
            // the last insert in this batch, the Books row, so callers get Books.Id rather than
            // the literal 7 stored as BookId, and they filter by that id.
            var cmd = new SqlCommand("INSERT INTO Documents_Connections (BookId, FieldName, Type, ConnectionString, ContainerName, LogTableName) "
                + "VALUES (@BookId, @FieldName, @Type, @ConnectionString, @ContainerName, @LogTableName); "
                + "INSERT INTO Books (BookId, FieldName, UserModified) VALUES (@BookId, @FieldName, @User); SELECT SCOPE_IDENTITY();", conn, tx);
            cmd.Parameters.AddWithValue("@BookId", 7);
            cmd.Parameters.AddWithValue("@FieldName", "XML");
            // tipo is object so a test can store the type either as its name or as a number;
            // AddWithValue infers the SQL type from the runtime value.
            cmd.Parameters.AddWithValue("@Type", tipo);
            // The value is stored encrypted, while Asserts expects plain CadenaBlob back, so the
            // read path has to decrypt it.
            cmd.Parameters.AddWithValue("@ConnectionString", AESHelper.Encrypt(CadenaBlob));
            cmd.Parameters.AddWithValue("@ContainerName", "facturas");
            cmd.Parameters.AddWithValue("@LogTableName", "LogFacturas");
            cmd.Parameters.AddWithValue("@User", usuario);
            return Convert.ToInt32(cmd.ExecuteScalar());
        }

        private static void Asserts(DocumentConnection result, DocumentConnection.ConnectionType tipo)
        {
            Assert.Equal(tipo, result.Type);
            Assert.Equal(CadenaBlob, result.ConnectionString);
            Assert.Equal("facturas", result.Container);
            Assert.Equal("LogFacturas", result.LogTableName);
        }

        [Fact]
        public void GetOrDefaultConfiguration_FilaEncontradaDaCadaCampo()
        {
            int id;
            using (var conn = new SqlConnection(Conexion)) { conn.Open(); id = Alta(conn, null, "ADMIN", "AZUREBLOB"); }
            var result = new ConfigHelper(Conexion).GetOrDefaultConfiguration(new FilterConnection { BookId = id, FieldName = "XML", UserName = "ADMIN" });
            Asserts(result, DocumentConnection.ConnectionType.AZUREBLOB);
        }

        [Fact]
        public void GetOrDefaultConfiguration_SinFilaDaLegacyYNulos()
        {
            // The constructor emptied the tables, so BookId 99 has no row. The method falls back
            // to LEGACY with every string field null instead of throwing.
            var result = new ConfigHelper(Conexion).GetOrDefaultConfiguration(new FilterConnection { BookId = 99, FieldName = "XML", UserName = "ADMIN" });
            Assert.Equal(DocumentConnection.ConnectionType.LEGACY, result.Type);
            Assert.Null(result.ConnectionString);
            Assert.Null(result.Container);
            Assert.Null(result.LogTableName);
        }

        [Fact]
        public void GetOrDefaultConfiguration_UsuarioConComillaYTipoPorNumero()
        {
            int id;
            // The type is stored as the number 1 and must come back as DATABASE. The user name
            // holds a single quote, so the lookup has to carry it through intact to find the row.
            using (var conn = new SqlConnection(Conexion)) { conn.Open(); id = Alta(conn, null, "O'Neil", 1); }
            var result = new ConfigHelper(Conexion).GetOrDefaultConfiguration(new FilterConnection { BookId = id, FieldName = "XML", UserName = "O'Neil" });
            Asserts(result, DocumentConnection.ConnectionType.DATABASE);
        }

        [Fact]
        public void GetOrDefaultConfiguration_DentroDeLaTransaccionDelLlamador()
        {
            using (var conn = new SqlConnection(Conexion))
            {
                conn.Open();
                using (var tx = conn.BeginTransaction())
                {
                    // La fila solo existe dentro de la transaccion: la lectura debe unirse a ella.
                    int id = Alta(conn, tx, "ADMIN", "AZUREBLOB");
                    // A ConfigHelper built from tx has to run its query on tx's connection inside
                    // tx, or it would not see rows that are not yet committed.
                    var result = new ConfigHelper(tx).GetOrDefaultConfiguration(new FilterConnection { BookId = id, FieldName = "XML", UserName = "ADMIN" });
                    Asserts(result, DocumentConnection.ConnectionType.AZUREBLOB);
                    // The connection belongs to the caller, so the helper must leave it open; the
                    // Rollback below still needs it.
                    Assert.Equal(System.Data.ConnectionState.Open, conn.State);
                    tx.Rollback();
                }
            }
        }
    }
}
