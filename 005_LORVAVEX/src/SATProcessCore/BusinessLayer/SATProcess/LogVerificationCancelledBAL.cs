using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using SATProcessCore.EntityObjects.Enums;
using SATProcessCore.Global;
using System;
using System.Data.SqlClient;
using static LORVAVEX.PROCNASA.GLOBAL;

namespace SATProcessCore.BusinessLayer.SATProcess
{
    /// <summary>
    /// Bitácora de la verificación de cancelados de los documentos programados (dbLogVerificationCancelled de la base
    /// central): un renglón por paso de cada empresa. La fecha del último renglón dice si una verificación sigue viva.
    /// </summary>
    public class LogVerificationCancelledBAL
    {
        private readonly string ConnectionString;

        public LogVerificationCancelledBAL(string ConnectionString = "")
        {
            this.ConnectionString = string.IsNullOrWhiteSpace(ConnectionString) ? CONFIG.SystemConnectionString : ConnectionString;
        }

        /// <summary>
        /// Agrega un paso de la verificación de la empresa (RFC) del documento.
        /// </summary>
        public void PushLog(int SchedulingDocumentId, string Rfc, CLS_SolicitudUsuario_Info.Tipo_Comprobante TipoComprobante, string Step,
            bool Success, string Detail, eLogType LogType, eLogLevel LogLevel)
        {
            Execute(@"INSERT INTO dbLogVerificationCancelled (SchedulingDocumentId, Rfc, TipoComprobante, Step, Success, Detail, LogType, LogLevel, Fecha)
    VALUES (@Id, @Rfc, @TipoComprobante, @Step, @Success, @Detail, @LogType, @LogLevel, @Fecha)", SchedulingDocumentId, Rfc, command =>
            {
                command.Parameters.AddWithValue("@TipoComprobante", (int)TipoComprobante);
                command.Parameters.AddWithValue("@Step", Step ?? string.Empty);
                command.Parameters.AddWithValue("@Success", Success);
                command.Parameters.AddWithValue("@Detail", Detail ?? string.Empty);
                command.Parameters.AddWithValue("@LogType", (int)LogType);
                command.Parameters.AddWithValue("@LogLevel", (int)LogLevel);
                command.Parameters.AddWithValue("@Fecha", Funciones.GetDateTimeNow());
            });
        }

        /// <summary>
        /// Fecha del último paso registrado de la empresa en el documento; DateTime.MinValue si no hay.
        /// </summary>
        public DateTime GetLastDateTimeOfLog(int SchedulingDocumentId, string Rfc)
        {
            object last = Execute("SELECT MAX(Fecha) FROM dbLogVerificationCancelled WHERE SchedulingDocumentId = @Id AND Rfc = @Rfc",
                SchedulingDocumentId, Rfc, null, true);
            return last == null || last == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(last);
        }

        /// <summary>
        /// Borra los pasos registrados de la empresa en el documento.
        /// </summary>
        public void DeleteLogBySchedulingDocumentIdAndRfc(int SchedulingDocumentId, string Rfc)
        {
            Execute("DELETE FROM dbLogVerificationCancelled WHERE SchedulingDocumentId = @Id AND Rfc = @Rfc", SchedulingDocumentId, Rfc);
        }

        private object Execute(string Sql, int SchedulingDocumentId, string Rfc, Action<SqlCommand> Parameters = null, bool Scalar = false)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand command = new SqlCommand(Sql, connection))
            {
                command.Parameters.AddWithValue("@Id", SchedulingDocumentId);
                command.Parameters.AddWithValue("@Rfc", Rfc ?? string.Empty);
                Parameters?.Invoke(command);
                connection.Open();
                return Scalar ? command.ExecuteScalar() : command.ExecuteNonQuery();
            }
        }
    }
}
