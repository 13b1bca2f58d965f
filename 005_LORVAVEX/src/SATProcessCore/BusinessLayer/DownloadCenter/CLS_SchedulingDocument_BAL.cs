/*
 * Reads and writes scheduled documents in dbSchedulingDocument. It updates single fields by Id,
 * looks documents up by Id, execution period, scheduling key or the document they reschedule, and
 * saves whole documents by inserting or updating them. Every read goes through Read, which appends
 * a WHERE fragment to the fixed column list and sorts by ExecutionDate and then Id. That sort is
 * why GetByRescheduledDocumentId's last match is the one with the latest execution. Documents are
 * returned without their companies. HandleDownloadCenterTemplateFieldsError changes objects only
 * in memory, so the caller must save them. Each call opens a new connection through the shared
 * resolver, with an empty connection string meaning the central database.
 */
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.EntityObjects.Enums.DownloadCenter;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace SATProcessCore.BusinessLayer.DownloadCenter
{
    /// <summary>
    /// Documentos programados del centro de descargas (dbSchedulingDocument de la base central, o de la base cuya
    /// cadena recibe).
    /// </summary>
    public class CLS_SchedulingDocument_BAL
    {
        /// <summary>
        /// Shared by every query in Read. The mapping there reads columns by name, so each name
        /// listed here must exist and be mapped, but their order does not matter.
        /// </summary>
        private const string Columns = @"Id, DocumentKey, SchedulingKey, ExecutionDate, ExecutionType, RecurrenceDays, Status, DownloadStatus,
    VerificationStatus, ProgressPorcentage, Information, Result, Sent, SentToWS, Manual, RescheduledDocumentId";

        /// <summary>
        /// Optional, resolved on each call; empty means the central database.
        /// </summary>
        private readonly string ConnectionString;

        public CLS_SchedulingDocument_BAL(string ConnectionString = "")
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// Changes only the main status column; an Id with no row updates nothing and raises no
        /// error.
        /// </summary>
        public void UpdateStatus(int Id, eStatus Status)
        {
            using (SqlConnection connection = new SqlConnection(CLS_DownloadCenterData.Resolve(ConnectionString)))
            using (SqlCommand command = new SqlCommand("UPDATE dbSchedulingDocument SET Status = @Status WHERE Id = @Id", connection))
            {
                command.Parameters.AddWithValue("@Id", Id);
                command.Parameters.AddWithValue("@Status", (int)Status);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Cambia el estatus y, si se pide, el de descarga y el de verificación (la tabla no guarda estatus de
        /// preinscripción).
        /// </summary>
        public void UpdateStatus(int Id, eStatus Status, bool updateStatusDownload, bool updateStatusVerification, bool updateStatusPregistration)
        {
            // Runs up to three separate statements on separate connections, with the main status
            // always written first. For example, with updateStatusDownload true and
            // updateStatusVerification false, Status and DownloadStatus both get the same value
            // and VerificationStatus is untouched.
            UpdateStatus(Id, Status);
            if (updateStatusDownload)
                Execute("UPDATE dbSchedulingDocument SET DownloadStatus = @Value WHERE Id = @Id", Id, (int)Status);
            if (updateStatusVerification)
                Execute("UPDATE dbSchedulingDocument SET VerificationStatus = @Value WHERE Id = @Id", Id, (int)Status);
        }

        /// <summary>
        /// Guarda si ya se avisó el resultado del documento.
        /// </summary>
        public void UpdateSentField(CLS_SchedulingDocument_Info Document, bool Sent)
        {
            // The database is written before the object. If the UPDATE throws, Document.Sent keeps
            // its old value.
            Execute("UPDATE dbSchedulingDocument SET Sent = @Value WHERE Id = @Id", Document.Id, Sent);
            Document.Sent = Sent;
        }

        /// <summary>
        /// Deja el documento y sus empresas con error de descarga y el mensaje como resultado (el llamador lo guarda).
        /// </summary>
        public void HandleDownloadCenterTemplateFieldsError(CLS_SchedulingDocument_Info Document, string Message)
        {
            // Only the in-memory objects change here. Nothing reaches the database until the
            // document and each company are saved.
            Document.Status = Document.DownloadStatus = Document.VerificationStatus = eStatus.DOWNLOAD_ERROR;
            Document.Information = Document.Result = Message;
            // Null Companies is treated as an empty list, so a document loaded without its
            // companies is still marked.
            foreach (CLS_SchedulingCompanies_Info company in Document.Companies ?? new List<CLS_SchedulingCompanies_Info>())
            {
                company.Status = company.DownloadStatus = company.VerificationStatus = eStatus.DOWNLOAD_ERROR;
                company.Information = company.Result = Message;
            }
        }

        /// <summary>
        /// El documento con ese Id (sin sus empresas); null si no existe.
        /// </summary>
        public CLS_SchedulingDocument_Info GetById(int Id)
        {
            // The list is already ordered, and the first match is returned, or null when there is
            // none.
            List<CLS_SchedulingDocument_Info> list = Read("Id = @Id", new SqlParameter("@Id", Id));
            return list.Count > 0 ? list[0] : null;
        }

        private void Execute(string Sql, int Id, object Value)
        {
            using (SqlConnection connection = new SqlConnection(CLS_DownloadCenterData.Resolve(ConnectionString)))
            using (SqlCommand command = new SqlCommand(Sql, connection))
            {
                command.Parameters.AddWithValue("@Id", Id);
                // Value is typed object, so AddWithValue infers the SQL type from the boxed value:
                // a bool becomes bit and an int stays int.
                command.Parameters.AddWithValue("@Value", Value);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Documentos con ejecución en el periodo, del más antiguo al más nuevo (sin sus empresas).
        /// </summary>
        public List<CLS_SchedulingDocument_Info> GetByExecutionDate(DateTime StartDate, DateTime EndDate)
        {
            // Both bounds are inclusive, so a document whose ExecutionDate equals EndDate exactly
            // is included.
            return Read("ExecutionDate >= @StartDate AND ExecutionDate <= @EndDate",
                new SqlParameter("@StartDate", StartDate), new SqlParameter("@EndDate", EndDate));
        }

        /// <summary>
        /// Documentos de la programación con ejecución posterior a la fecha.
        /// </summary>
        public List<CLS_SchedulingDocument_Info> GetBySchedulingKeyAfter(string SchedulingKey, DateTime Date)
        {
            // The bound is strict: a document executing exactly at Date is not returned.
            return Read("SchedulingKey = @SchedulingKey AND ExecutionDate > @Date",
                new SqlParameter("@SchedulingKey", SchedulingKey), new SqlParameter("@Date", Date));
        }

        /// <summary>
        /// El documento que reprograma al del Id (su RescheduledDocumentId), el más reciente; null si no hay.
        /// </summary>
        public CLS_SchedulingDocument_Info GetByRescheduledDocumentId(int Id)
        {
            // Because Read sorts by ExecutionDate and then Id, LastOrDefault picks the match with
            // the latest execution (the highest Id on ties), or null when nothing references this
            // Id.
            return Read("RescheduledDocumentId = @Id", new SqlParameter("@Id", Id)).LastOrDefault();
        }

        /// <summary>
        /// Marca el documento como enviado (o no) al servicio web.
        /// </summary>
        public void UpdateSentToWSField(int Id, bool SentToWS)
        {
            // The flag is stored as bit through the shared Execute.
            Execute("UPDATE dbSchedulingDocument SET SentToWS = @Value WHERE Id = @Id", Id, SentToWS);
        }

        /// <summary>
        /// Agrega el documento (Id 0, y le pone el Id nuevo) o actualiza el que tiene su Id.
        /// </summary>
        public void Save(CLS_SchedulingDocument_Info Document)
        {
            // Same upsert pattern as the companies: an Id of 0 inserts and returns the new
            // identity, any other Id updates and echoes that Id.
            string sql = Document.Id == 0
                ? @"INSERT INTO dbSchedulingDocument (DocumentKey, SchedulingKey, ExecutionDate, ExecutionType, RecurrenceDays, Status, DownloadStatus,
    VerificationStatus, ProgressPorcentage, Information, Result, Sent, SentToWS, Manual, RescheduledDocumentId) VALUES (@DocumentKey, @SchedulingKey,
    @ExecutionDate, @ExecutionType, @RecurrenceDays, @Status, @DownloadStatus, @VerificationStatus, @ProgressPorcentage, @Information, @Result, @Sent,
    @SentToWS, @Manual, @RescheduledDocumentId); SELECT SCOPE_IDENTITY();"
                : @"UPDATE dbSchedulingDocument SET DocumentKey = @DocumentKey, SchedulingKey = @SchedulingKey, ExecutionDate = @ExecutionDate,
    ExecutionType = @ExecutionType, RecurrenceDays = @RecurrenceDays, Status = @Status, DownloadStatus = @DownloadStatus,
    VerificationStatus = @VerificationStatus, ProgressPorcentage = @ProgressPorcentage, Information = @Information, Result = @Result, Sent = @Sent,
    SentToWS = @SentToWS, Manual = @Manual, RescheduledDocumentId = @RescheduledDocumentId WHERE Id = @Id; SELECT @Id;";
            using (SqlConnection connection = new SqlConnection(CLS_DownloadCenterData.Resolve(ConnectionString)))
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                command.Parameters.AddWithValue("@Id", Document.Id);
                // Unlike Information and Result, the two keys are not converted to DBNull, so they
                // are expected to be set.
                command.Parameters.AddWithValue("@DocumentKey", Document.DocumentKey);
                command.Parameters.AddWithValue("@SchedulingKey", Document.SchedulingKey);
                // ExecutionDate is written as is, with no MinValue-to-NULL mapping, and Read
                // converts it without a NULL check.
                command.Parameters.AddWithValue("@ExecutionDate", Document.ExecutionDate);
                command.Parameters.AddWithValue("@ExecutionType", (int)Document.ExecutionType);
                command.Parameters.AddWithValue("@RecurrenceDays", Document.RecurrenceDays);
                command.Parameters.AddWithValue("@Status", (int)Document.Status);
                command.Parameters.AddWithValue("@DownloadStatus", (int)Document.DownloadStatus);
                command.Parameters.AddWithValue("@VerificationStatus", (int)Document.VerificationStatus);
                command.Parameters.AddWithValue("@ProgressPorcentage", Document.ProgressPorcentage);
                command.Parameters.AddWithValue("@Information", (object)Document.Information ?? DBNull.Value);
                command.Parameters.AddWithValue("@Result", (object)Document.Result ?? DBNull.Value);
                command.Parameters.AddWithValue("@Sent", Document.Sent);
                command.Parameters.AddWithValue("@SentToWS", Document.SentToWS);
                command.Parameters.AddWithValue("@Manual", Document.Manual);
                // Written as a plain int. Read also expects a non-NULL value here, so a document
                // that reschedules nothing keeps a number such as 0 in this column.
                command.Parameters.AddWithValue("@RescheduledDocumentId", Document.RescheduledDocumentId);
                connection.Open();
                // The identity or the echoed Id is written back, so a document saved with Id 0
                // gets its database Id.
                Document.Id = Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Where is raw SQL text joined into the query. Callers in this class pass fixed fragments
        /// and send every value through SqlParameter objects, which each caller creates for its own
        /// call.
        /// </summary>
        private List<CLS_SchedulingDocument_Info> Read(string Where, params SqlParameter[] Parameters)
        {
            List<CLS_SchedulingDocument_Info> list = new List<CLS_SchedulingDocument_Info>();
            using (SqlConnection connection = new SqlConnection(CLS_DownloadCenterData.Resolve(ConnectionString)))
            using (SqlCommand command = new SqlCommand("SELECT " + Columns + " FROM dbSchedulingDocument WHERE " + Where + " ORDER BY ExecutionDate, Id", connection))
            {
                command.Parameters.AddRange(Parameters);
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // ExecutionDate, ExecutionType, RecurrenceDays, the three statuses,
                    // ProgressPorcentage, Sent, SentToWS, Manual and RescheduledDocumentId are
                    // converted without NULL checks, so each of these columns must hold a value.
                    while (reader.Read())
                    {
                        list.Add(new CLS_SchedulingDocument_Info
                        {
                            Id = Convert.ToInt32(reader["Id"]),
                            DocumentKey = reader["DocumentKey"] as string,
                            SchedulingKey = reader["SchedulingKey"] as string,
                            ExecutionDate = Convert.ToDateTime(reader["ExecutionDate"]),
                            ExecutionType = (eExecutionType)Convert.ToInt32(reader["ExecutionType"]),
                            RecurrenceDays = Convert.ToInt32(reader["RecurrenceDays"]),
                            Status = (eStatus)Convert.ToInt32(reader["Status"]),
                            DownloadStatus = (eStatus)Convert.ToInt32(reader["DownloadStatus"]),
                            VerificationStatus = (eStatus)Convert.ToInt32(reader["VerificationStatus"]),
                            ProgressPorcentage = Convert.ToDouble(reader["ProgressPorcentage"]),
                            Information = reader["Information"] as string,
                            Result = reader["Result"] as string,
                            Sent = Convert.ToBoolean(reader["Sent"]),
                            SentToWS = Convert.ToBoolean(reader["SentToWS"]),
                            Manual = Convert.ToBoolean(reader["Manual"]),
                            RescheduledDocumentId = Convert.ToInt32(reader["RescheduledDocumentId"])
                        });
                    }
                }
            }
            // An empty list, never null, is returned when no document matches.
            return list;
        }
    }
}
