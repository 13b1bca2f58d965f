/*
 * Keeps the per-company rows of a scheduled document in dbSchedulingCompanies. It loads all
 * companies of a document, saves one company by inserting or updating it, and changes status
 * fields directly by Id. Every method opens its own connection through
 * CLS_DownloadCenterData.Resolve, so an empty connection string means the central database. Dates
 * use DateTime.MinValue to stand for NULL in both directions: GetBySchedulingDocument turns NULL
 * into MinValue and Save turns MinValue back into NULL, so a load followed by a save keeps empty
 * dates empty.
 */
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.EntityObjects.Enums.DownloadCenter;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace SATProcessCore.BusinessLayer.DownloadCenter
{
    /// <summary>
    /// Empresas de los documentos programados (dbSchedulingCompanies).
    /// </summary>
    public class CLS_SchedulingCompanies_BAL
    {
        /// <summary>
        /// Optional, resolved on each call; empty means the central database.
        /// </summary>
        private readonly string ConnectionString;

        public CLS_SchedulingCompanies_BAL(string ConnectionString = "")
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// Sets the status and start date together in a single UPDATE statement.
        /// </summary>
        public void UpdateStatusAndStartDate(int Id, eStatus Status, DateTime StartDate)
        {
            Execute("UPDATE dbSchedulingCompanies SET Status = @Status, StartDate = @StartDate WHERE Id = @Id", Id, Status, StartDate);
        }

        public void UpdateStatus(int Id, eStatus Status)
        {
            // StartDate is passed as null and becomes DBNull, but this statement never references
            // @StartDate, so the stored start date is left unchanged.
            Execute("UPDATE dbSchedulingCompanies SET Status = @Status WHERE Id = @Id", Id, Status, null);
        }

        /// <summary>
        /// Empresas del documento.
        /// </summary>
        public List<CLS_SchedulingCompanies_Info> GetBySchedulingDocument(int SchedulingDocumentId)
        {
            // An empty list, never null, is returned when the document has no companies.
            List<CLS_SchedulingCompanies_Info> list = new List<CLS_SchedulingCompanies_Info>();
            using (SqlConnection connection = new SqlConnection(CLS_DownloadCenterData.Resolve(ConnectionString)))
            using (SqlCommand command = new SqlCommand(@"SELECT Id, SchedulingDocumentId, CompanyId, Rfc, Status, DownloadStatus, VerificationStatus,
    ProgressPorcentage, StartDate, EndDate, Information, Result FROM dbSchedulingCompanies WHERE SchedulingDocumentId = @Id ORDER BY Id", connection))
            {
                command.Parameters.AddWithValue("@Id", SchedulingDocumentId);
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // Rows come in ascending Id order. Status, DownloadStatus, VerificationStatus
                    // and ProgressPorcentage are converted without NULL checks, so those columns
                    // must hold values.
                    while (reader.Read())
                    {
                        list.Add(new CLS_SchedulingCompanies_Info
                        {
                            Id = Convert.ToInt32(reader["Id"]),
                            SchedulingDocumentId = Convert.ToInt32(reader["SchedulingDocumentId"]),
                            CompanyId = Convert.ToInt32(reader["CompanyId"]),
                            Rfc = reader["Rfc"] as string,
                            Status = (eStatus)Convert.ToInt32(reader["Status"]),
                            DownloadStatus = (eStatus)Convert.ToInt32(reader["DownloadStatus"]),
                            VerificationStatus = (eStatus)Convert.ToInt32(reader["VerificationStatus"]),
                            ProgressPorcentage = Convert.ToDouble(reader["ProgressPorcentage"]),
                            StartDate = reader["StartDate"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader["StartDate"]),
                            EndDate = reader["EndDate"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader["EndDate"]),
                            Information = reader["Information"] as string,
                            Result = reader["Result"] as string
                        });
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Agrega la empresa (Id 0, y le pone el Id nuevo) o actualiza la que tiene su Id.
        /// </summary>
        public void Save(CLS_SchedulingCompanies_Info Company)
        {
            // An Id of 0 selects INSERT, and any other Id selects UPDATE. If no row has that Id,
            // the UPDATE changes nothing, yet SELECT @Id still returns the Id, so the object looks
            // saved.
            string sql = Company.Id == 0
                ? @"INSERT INTO dbSchedulingCompanies (SchedulingDocumentId, CompanyId, Rfc, Status, DownloadStatus, VerificationStatus, ProgressPorcentage,
    StartDate, EndDate, Information, Result) VALUES (@SchedulingDocumentId, @CompanyId, @Rfc, @Status, @DownloadStatus, @VerificationStatus,
    @ProgressPorcentage, @StartDate, @EndDate, @Information, @Result); SELECT SCOPE_IDENTITY();"
                : @"UPDATE dbSchedulingCompanies SET SchedulingDocumentId = @SchedulingDocumentId, CompanyId = @CompanyId, Rfc = @Rfc, Status = @Status,
    DownloadStatus = @DownloadStatus, VerificationStatus = @VerificationStatus, ProgressPorcentage = @ProgressPorcentage, StartDate = @StartDate,
    EndDate = @EndDate, Information = @Information, Result = @Result WHERE Id = @Id; SELECT @Id;";
            using (SqlConnection connection = new SqlConnection(CLS_DownloadCenterData.Resolve(ConnectionString)))
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                // @Id is bound for the INSERT too, where it is simply not used.
                command.Parameters.AddWithValue("@Id", Company.Id);
                command.Parameters.AddWithValue("@SchedulingDocumentId", Company.SchedulingDocumentId);
                command.Parameters.AddWithValue("@CompanyId", Company.CompanyId);
                command.Parameters.AddWithValue("@Rfc", (object)Company.Rfc ?? DBNull.Value);
                command.Parameters.AddWithValue("@Status", (int)Company.Status);
                command.Parameters.AddWithValue("@DownloadStatus", (int)Company.DownloadStatus);
                command.Parameters.AddWithValue("@VerificationStatus", (int)Company.VerificationStatus);
                command.Parameters.AddWithValue("@ProgressPorcentage", Company.ProgressPorcentage);
                // DateTime.MinValue is stored as NULL, mirroring how GetBySchedulingDocument reads
                // NULL back as MinValue.
                command.Parameters.AddWithValue("@StartDate", Company.StartDate == DateTime.MinValue ? (object)DBNull.Value : Company.StartDate);
                command.Parameters.AddWithValue("@EndDate", Company.EndDate == DateTime.MinValue ? (object)DBNull.Value : Company.EndDate);
                command.Parameters.AddWithValue("@Information", (object)Company.Information ?? DBNull.Value);
                command.Parameters.AddWithValue("@Result", (object)Company.Result ?? DBNull.Value);
                connection.Open();
                // The new identity (a decimal from SCOPE_IDENTITY) or the echoed Id is written
                // back, so a company saved with Id 0 gets its database Id.
                Company.Id = Convert.ToInt32(command.ExecuteScalar());
            }
        }

        private void Execute(string Sql, int Id, eStatus Status, DateTime? StartDate)
        {
            using (SqlConnection connection = new SqlConnection(CLS_DownloadCenterData.Resolve(ConnectionString)))
            using (SqlCommand command = new SqlCommand(Sql, connection))
            {
                command.Parameters.AddWithValue("@Id", Id);
                command.Parameters.AddWithValue("@Status", (int)Status);
                command.Parameters.AddWithValue("@StartDate", (object)StartDate ?? DBNull.Value);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
