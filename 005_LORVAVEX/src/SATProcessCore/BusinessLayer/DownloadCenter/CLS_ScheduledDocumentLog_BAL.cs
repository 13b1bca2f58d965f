/*
 * Writes progress entries for scheduled-document requests to dbScheduledDocumentLog and returns
 * each entry with its database Id. SaveLog builds the entry from the user request. When findLast
 * is set, it first reads the newest entry of the same request. If that entry has the same step,
 * SaveLog overwrites it instead of adding a row. The lookup and the write share one connection,
 * and the connection string is used as given, without the central-database fallback of the other
 * download center classes.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.EntityObjects.Enums;
using System;
using System.Data.SqlClient;

namespace SATProcessCore.BusinessLayer.DownloadCenter
{
    /// <summary>
    /// Bitácora de las solicitudes de los documentos programados (tabla dbScheduledDocumentLog de la base central).
    /// </summary>
    public class CLS_ScheduledDocumentLog_BAL
    {
        /// <summary>
        /// Used directly; an empty value is not replaced by the central connection string here.
        /// </summary>
        private readonly string ConnectionString;

        public CLS_ScheduledDocumentLog_BAL(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// Guarda la entrada del paso para la solicitud. Con findLast, si la última entrada de la solicitud es del
        /// mismo paso, se actualiza esa en lugar de agregar otra.
        /// </summary>
        public CLS_ScheduledDocumentLog_Info SaveLog(CLS_SolicitudUsuario_Info userRequest, eLogType logType, string step, string message, bool findLast, eLogLevel logLevel)
        {
            // Fecha is the local time at the call and is written on updates too, so an overwritten
            // entry shows the time of its latest save.
            CLS_ScheduledDocumentLog_Info log = new CLS_ScheduledDocumentLog_Info
            {
                ScheduledDocumentID = userRequest.ScheduledDocumentID,
                IdSolicitudUsuario = userRequest.IdInterno,
                LogType = logType,
                Step = step,
                Message = message,
                LogLevel = logLevel,
                Fecha = DateTime.Now
            };
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                if (findLast)
                {
                    // Only the single newest entry by Id is checked. For example, with steps A
                    // then B logged, saving A with findLast inserts a new row, because the newest
                    // entry is B.
                    using (SqlCommand last = new SqlCommand(@"SELECT TOP 1 Id, Step FROM dbScheduledDocumentLog WHERE IdSolicitudUsuario = @IdSolicitudUsuario
    ORDER BY Id DESC", connection))
                    {
                        last.Parameters.AddWithValue("@IdSolicitudUsuario", log.IdSolicitudUsuario);
                        using (SqlDataReader reader = last.ExecuteReader())
                        {
                            // The comparison is ordinal and case-sensitive, and a NULL Step
                            // matches a null step. When there is no match, log.Id stays 0.
                            if (reader.Read() && string.Equals(reader["Step"] as string, step))
                                log.Id = Convert.ToInt64(reader["Id"]);
                        }
                    }
                }
                // The UPDATE keeps the row's ScheduledDocumentID, IdSolicitudUsuario and Step, and
                // SELECT @Id echoes the matched Id so both branches return an Id.
                string sql = log.Id > 0
                    ? "UPDATE dbScheduledDocumentLog SET LogType = @LogType, Message = @Message, LogLevel = @LogLevel, Fecha = @Fecha WHERE Id = @Id; SELECT @Id;"
                    : @"INSERT INTO dbScheduledDocumentLog (ScheduledDocumentID, IdSolicitudUsuario, LogType, Step, Message, LogLevel, Fecha)
    VALUES (@ScheduledDocumentID, @IdSolicitudUsuario, @LogType, @Step, @Message, @LogLevel, @Fecha); SELECT SCOPE_IDENTITY();";
                using (SqlCommand command = new SqlCommand(sql, connection))
                {
                    // Both statement forms get the full parameter set; parameters a form does not
                    // reference are declared and ignored.
                    command.Parameters.AddWithValue("@Id", log.Id);
                    command.Parameters.AddWithValue("@ScheduledDocumentID", log.ScheduledDocumentID);
                    command.Parameters.AddWithValue("@IdSolicitudUsuario", log.IdSolicitudUsuario);
                    command.Parameters.AddWithValue("@LogType", (int)logType);
                    command.Parameters.AddWithValue("@Step", (object)step ?? DBNull.Value);
                    command.Parameters.AddWithValue("@Message", (object)message ?? DBNull.Value);
                    command.Parameters.AddWithValue("@LogLevel", (int)logLevel);
                    command.Parameters.AddWithValue("@Fecha", log.Fecha);
                    // SCOPE_IDENTITY returns a decimal, so the scalar is converted to Int64; for
                    // an update this is the same Id.
                    log.Id = Convert.ToInt64(command.ExecuteScalar());
                }
            }
            // The returned entry carries the database Id, whether it was inserted or overwritten.
            return log;
        }
    }
}
