/*
 * Reads single rows from three download center catalog tables: the template fields of a scheduled
 * document, document types and known error codes. It also saves error descriptions by updating a
 * row or inserting it when none exists. Each class keeps an optional connection string and opens a
 * new connection per call through CLS_DownloadCenterData, which swaps a blank string for
 * CONFIG.SystemConnectionString. Every lookup goes through ReadOne, which binds one @Id parameter,
 * maps the first row with a delegate and returns null when there is no row.
 */
using SATProcessCore.BusinessLayer.DownloadCenter.Interfaces;
using SATProcessCore.EntityObjects.DownloadCenter;
using System;
using System.Data.SqlClient;
using static LORVAVEX.PROCNASA.GLOBAL;

namespace SATProcessCore.BusinessLayer.DownloadCenter
{
    /// <summary>
    /// Campos de la plantilla de los documentos programados (dbDownloadCenterTemplateFields). Sin cadena de conexión
    /// usan la base central del sistema (CONFIG), como todos los negocios del centro de descargas.
    /// </summary>
    public class CLS_DownloadCenterTemplateFields_BAL : IDownloadCenterTemplateFields
    {
        /// <summary>
        /// Stored as given, even when empty; it is resolved on each query, so an empty or blank
        /// value means the central database.
        /// </summary>
        private readonly string ConnectionString;

        public CLS_DownloadCenterTemplateFields_BAL(string ConnectionString = "")
        {
            this.ConnectionString = ConnectionString;
        }

        public CLS_DownloadCenterTemplateFields_Info GetEntityObjectByIdDocumentoProgramado(int IdDocumentoProgramado)
        {
            // Returns null when the document has no template row. NULL dates come back as
            // DateTime.MinValue and a NULL MetodoDescarga as enum value 0, so those defaults are
            // indistinguishable from stored values.
            return CLS_DownloadCenterData.ReadOne(ConnectionString,
                "SELECT IdDocumentoProgramado, FechaInicial, FechaFinal, TipoComprobante, MetodoDescarga FROM dbDownloadCenterTemplateFields WHERE IdDocumentoProgramado = @Id",
                IdDocumentoProgramado, reader => new CLS_DownloadCenterTemplateFields_Info
                {
                    IdDocumentoProgramado = Convert.ToInt32(reader["IdDocumentoProgramado"]),
                    FechaInicial = reader["FechaInicial"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader["FechaInicial"]),
                    FechaFinal = reader["FechaFinal"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader["FechaFinal"]),
                    TipoComprobante = reader["TipoComprobante"] as string,
                    MetodoDescarga = reader["MetodoDescarga"] is DBNull ? 0 : (EntityObjects.Enums.DownloadCenter.eDownloadBy)Convert.ToInt32(reader["MetodoDescarga"])
                });
        }
    }

    /// <summary>
    /// Tipos de documento del centro de descargas (dbDocumentType).
    /// </summary>
    public class CLS_DocumentType_BAL : IDocumentType
    {
        private readonly string ConnectionString;

        public CLS_DocumentType_BAL(string ConnectionString = "")
        {
            this.ConnectionString = ConnectionString;
        }

        public CLS_DocumentType_Info GetEntityObjectByDocumentKey(string DocumentKey)
        {
            // The key is bound as @Id; a null key is sent as DBNull, and the lookup then yields
            // null when no row matches.
            return CLS_DownloadCenterData.ReadOne(ConnectionString, "SELECT DocumentKey, Name FROM dbDocumentType WHERE DocumentKey = @Id", DocumentKey,
                reader => new CLS_DocumentType_Info { DocumentKey = reader["DocumentKey"] as string, Name = reader["Name"] as string });
        }
    }

    /// <summary>
    /// Diccionario de errores conocidos (dbExceptionsDictionary).
    /// </summary>
    public class CLS_ExceptionsDictionary_BAL : IExceptionsDictionary
    {
        private readonly string ConnectionString;

        public CLS_ExceptionsDictionary_BAL(string ConnectionString = "")
        {
            this.ConnectionString = ConnectionString;
        }

        public CLS_ExceptionsDictionary_Info GetEntityObjectByCode(string Code)
        {
            // Same pattern as the document type lookup: the code is bound as @Id and the result is
            // null when no row matches.
            return CLS_DownloadCenterData.ReadOne(ConnectionString, "SELECT Code, Description FROM dbExceptionsDictionary WHERE Code = @Id", Code,
                reader => new CLS_ExceptionsDictionary_Info { Code = reader["Code"] as string, Description = reader["Description"] as string });
        }

        /// <summary>
        /// Upserts the error description: an UPDATE runs first, and an INSERT runs only when that
        /// UPDATE touched no row.
        /// </summary>
        public void Save(CLS_ExceptionsDictionary_Info Info)
        {
            using (SqlConnection connection = new SqlConnection(CLS_DownloadCenterData.Resolve(ConnectionString)))
            using (SqlCommand command = new SqlCommand("UPDATE dbExceptionsDictionary SET Description = @Description WHERE Code = @Code", connection))
            {
                command.Parameters.AddWithValue("@Code", Info.Code);
                command.Parameters.AddWithValue("@Description", Info.Description);
                connection.Open();
                // ExecuteNonQuery returns the affected row count, so 0 means the code is not in
                // the table yet.
                if (command.ExecuteNonQuery() == 0)
                {
                    // The same command and open connection are reused, so @Code and @Description
                    // stay bound for the INSERT.
                    command.CommandText = "INSERT INTO dbExceptionsDictionary (Code, Description) VALUES (@Code, @Description)";
                    command.ExecuteNonQuery();
                }
            }
        }
    }

    /// <summary>
    /// Lectura común de las tablas del centro de descargas.
    /// </summary>
    internal static class CLS_DownloadCenterData
    {
        /// <summary>La cadena recibida, o la de la base central del sistema si viene vacía.</summary>
        public static string Resolve(string ConnectionString)
        {
            // Whitespace-only strings also count as empty, so "  " falls back to the central
            // database as well.
            return string.IsNullOrWhiteSpace(ConnectionString) ? CONFIG.SystemConnectionString : ConnectionString;
        }

        public static T ReadOne<T>(string ConnectionString, string Sql, object Id, Func<SqlDataReader, T> Read) where T : class
        {
            using (SqlConnection connection = new SqlConnection(Resolve(ConnectionString)))
            using (SqlCommand command = new SqlCommand(Sql, connection))
            {
                // A null Id is bound as DBNull.Value.
                command.Parameters.AddWithValue("@Id", Id ?? DBNull.Value);
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // A query with no rows gives null, which is why T is limited to reference
                    // types.
                    return reader.Read() ? Read(reader) : null;
                }
            }
        }
    }
}
