/*
 * Reads SAT metadata rows from the project database, checks them against a table from the web
 * service, marks cancellations and inserts new rows. Each public method builds a parameterized SQL
 * string. It then goes through Query for reads or Execute for updates, each opening its own
 * connection. Reads that filter by UUID get one parameter per row of the service table from
 * UuidParameters. ImportMetadata holds a single connection open for all of its inserts.
 */
using LORVAVEX.PROCNASA.DataAccess;
using SATProcessCore.EntityObjects.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess
{
    /// <summary>
    /// Metadatos del SAT de la base del proyecto (libro gMetadatosSAT; Estatus 0 cancelado, 1 vigente) y su cruce con
    /// los CFDI de gMaestraSAT. Emitidos se buscan por el RFC emisor, recibidos por el receptor.
    /// </summary>
    public class CLS_MetadatosSAT_BAL
    {
        /// <summary>
        /// Shared select list for GetCanceled and GetCanceledOrAll; the alias makes the emitter
        /// column come back as RFCEmisor.
        /// </summary>
        private const string Columns = @"UUID, RfcEmisor AS RFCEmisor, NombreEmisor, RfcReceptor, NombreReceptor, RfcPac, FechaEmision,
    FechaCertificacionSat, Monto, EfectoComprobante, Estatus, FechaCancelacion";
        private readonly string ConnectionString;

        public CLS_MetadatosSAT_BAL(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// Metadatos cancelados del periodo (por fecha de emisión) y tipo del RFC.
        /// </summary>
        public DataTable GetCanceled(DateTime FechaInicial, DateTime FechaFinal, SolicitudSAT.InvoiceType Tipo, string Rfc)
        {
            // Both date bounds are inclusive, so a FechaFinal at midnight leaves out rows later on
            // that same day. A null Rfc is sent as an empty string and only matches rows whose RFC
            // column is empty.
            return Query("SELECT " + Columns + " FROM gMetadatosSAT WHERE Estatus = 0 AND FechaEmision >= @Inicio AND FechaEmision <= @Fin AND "
                + RfcColumn(Tipo) + " = @Rfc", new SqlParameter("@Inicio", FechaInicial), new SqlParameter("@Fin", FechaFinal), new SqlParameter("@Rfc", Rfc ?? ""));
        }

        /// <summary>
        /// UUID y Estatus de los metadatos guardados del periodo y RFC que están en la tabla del servicio web.
        /// </summary>
        public DataTable GetUUIDAndStatusMetadata(SolicitudSAT.InvoiceType Tipo, DateTime FechaInicial, DateTime FechaFinal, string Rfc, DataTable MetadataWS)
        {
            // This list must exist before the SQL is built, because UuidParameters appends the @uN
            // parameters to it; they are only copied into the array after the string is complete.
            List<SqlParameter> parameters = new List<SqlParameter> { new SqlParameter("@Inicio", FechaInicial), new SqlParameter("@Fin", FechaFinal), new SqlParameter("@Rfc", Rfc ?? "") };
            return Query("SELECT UUID, Estatus FROM gMetadatosSAT WHERE FechaEmision >= @Inicio AND FechaEmision <= @Fin AND " + RfcColumn(Tipo)
                + " = @Rfc AND UUID IN (" + UuidParameters(MetadataWS, parameters) + ")", parameters.ToArray());
        }

        /// <summary>
        /// UUIDSAT y CanceladoSAT de los CFDI del RFC en gMaestraSAT que están en la tabla del servicio web.
        /// </summary>
        public DataTable GetUUIDSatAndCanceledSatCFDI(SolicitudSAT.InvoiceType Tipo, string Rfc, DataTable MetadataWS)
        {
            List<SqlParameter> parameters = new List<SqlParameter> { new SqlParameter("@Rfc", Rfc ?? "") };
            // Only gMaestraSAT rows with NUM_DOC above zero count, and a NULL CanceladoSAT comes
            // back as 0.
            return Query("SELECT UUIDSAT, ISNULL(CanceladoSAT, 0) AS CanceladoSAT FROM gMaestraSAT WHERE NUM_DOC > 0 AND "
                + (Tipo == SolicitudSAT.InvoiceType.Emited ? "RFCEmisorSAT" : "RFCReceptorSAT") + " = @Rfc AND UUIDSAT IN ("
                + UuidParameters(MetadataWS, parameters) + ")", parameters.ToArray());
        }

        /// <summary>
        /// Marca cancelado el metadato; la fecha llega como literal SQL entre comillas o DBNull.
        /// </summary>
        public void UpdateMetadataByUUID(string UUID, string Usuario, object FechaCancelacion)
        {
            // Execute binds @UUID, @Usuario, @Fecha and @Ahora; @Ahora is the local DateTime.Now
            // at the moment of the call.
            Execute("UPDATE gMetadatosSAT SET Estatus = 0, FechaCancelacion = @Fecha, ULTIMOUSR = @Usuario, FHA_CAMBIO = @Ahora WHERE UUID = @UUID",
                UUID, Usuario, FechaCancelacion);
        }

        /// <summary>
        /// Marca cancelado el CFDI en gMaestraSAT; la fecha llega como literal SQL entre comillas o DBNull.
        /// </summary>
        public void UpdateGMaestraByUUID(string UUIDSAT, string Usuario, object FechaCancelacion)
        {
            Execute(@"UPDATE gMaestraSAT SET CanceladoSAT = 1, FechaCancelacionSAT = @Fecha, ULTIMOUSR = @Usuario, FHA_CAMBIO = @Ahora
    WHERE UUIDSAT = @UUID AND NUM_DOC > 0", UUIDSAT, Usuario, FechaCancelacion);
        }

        /// <summary>
        /// Agrega los metadatos cuyo UUID aún no está guardado (los ya guardados cambian por UpdateMetadataByUUID).
        /// </summary>
        public void ImportMetadata(DataTable Metadata, int ProjectId)
        {
            // There is no transaction around the inserts, so if a row fails, the rows inserted
            // before it stay saved.
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                foreach (DataRow row in Metadata.Rows)
                {
                    // NOT EXISTS skips a UUID that is already stored. Each row runs as its own
                    // command, so a UUID repeated inside Metadata is inserted once and its later
                    // copies are skipped.
                    using (SqlCommand command = new SqlCommand(@"INSERT INTO gMetadatosSAT (UUID, RfcEmisor, NombreEmisor, RfcReceptor, NombreReceptor, RfcPac,
    FechaEmision, FechaCertificacionSat, Monto, EfectoComprobante, Estatus, FechaCancelacion)
    SELECT @UUID, @RfcEmisor, @NombreEmisor, @RfcReceptor, @NombreReceptor, @RfcPac, @FechaEmision, @FechaCertificacionSat, @Monto,
    @EfectoComprobante, @Estatus, @FechaCancelacion WHERE NOT EXISTS (SELECT 1 FROM gMetadatosSAT WHERE UUID = @UUID)", connection))
                    {
                        foreach (string column in new[] { "UUID", "RfcEmisor", "NombreEmisor", "RfcReceptor", "NombreReceptor", "RfcPac", "FechaEmision",
                            "FechaCertificacionSat", "Monto", "EfectoComprobante", "Estatus", "FechaCancelacion" })
                            command.Parameters.AddWithValue("@" + column, Metadata.Columns.Contains(column) ? row[column] : DBNull.Value);
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        public DataTable GetEmitedMetadataByDates(DateTime FechaInicial, DateTime FechaFinal, string Rfc)
        {
            // Returns rows of every Estatus, both cancelled and current, for the emitter RFC.
            return GetCanceledOrAll(SolicitudSAT.InvoiceType.Emited, FechaInicial, FechaFinal, Rfc);
        }

        public DataTable GetReceivedMetadataByDate(DateTime FechaInicial, DateTime FechaFinal, string Rfc)
        {
            return GetCanceledOrAll(SolicitudSAT.InvoiceType.Received, FechaInicial, FechaFinal, Rfc);
        }

        private DataTable GetCanceledOrAll(SolicitudSAT.InvoiceType Tipo, DateTime FechaInicial, DateTime FechaFinal, string Rfc)
        {
            // Same inclusive date range and null-RFC handling as GetCanceled, but with no Estatus
            // filter.
            return Query("SELECT " + Columns + " FROM gMetadatosSAT WHERE FechaEmision >= @Inicio AND FechaEmision <= @Fin AND " + RfcColumn(Tipo) + " = @Rfc",
                new SqlParameter("@Inicio", FechaInicial), new SqlParameter("@Fin", FechaFinal), new SqlParameter("@Rfc", Rfc ?? ""));
        }

        private static string RfcColumn(SolicitudSAT.InvoiceType Tipo)
        {
            // Any type other than Emited is looked up by the receiver column.
            return Tipo == SolicitudSAT.InvoiceType.Emited ? "RfcEmisor" : "RfcReceptor";
        }

        private static string UuidParameters(DataTable MetadataWS, List<SqlParameter> Parameters)
        {
            // Adds one parameter per row, named by its position. For example, three rows give @u0,
            // @u1 and @u2 and the fragment "@u0, @u1, @u2"; a UUID cell holding DBNull becomes an
            // empty string.
            List<string> names = MetadataWS.Rows.Cast<DataRow>().Select((row, i) =>
            {
                Parameters.Add(new SqlParameter("@u" + i, row["UUID"].ToString()));
                return "@u" + i;
            }).ToList();
            // With no rows this returns "NULL", so the query reads IN (NULL), matches nothing and
            // returns an empty table.
            return names.Any() ? string.Join(", ", names) : "NULL";
        }

        private DataTable Query(string Sql, params SqlParameter[] Parameters)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand command = new SqlCommand(Sql, connection))
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                command.Parameters.AddRange(Parameters);
                DataTable table = new DataTable();
                // Fill opens and closes the connection by itself, which is why there is no Open
                // call here.
                adapter.Fill(table);
                return table;
            }
        }

        private void Execute(string Sql, string UUID, string Usuario, object FechaCancelacion)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand command = new SqlCommand(Sql, connection))
            {
                command.Parameters.AddWithValue("@UUID", UUID);
                command.Parameters.AddWithValue("@Usuario", (object)Usuario ?? DBNull.Value);
                // Only a string is taken as a date: it is stripped of single quotes and must match
                // yyyy-MM-dd HH:mm:ss exactly, or ParseExact throws. Any other value, DBNull
                // included, is stored as NULL.
                command.Parameters.AddWithValue("@Fecha", FechaCancelacion is string fecha
                    ? (object)DateTime.ParseExact(fecha.Trim('\''), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : DBNull.Value);
                command.Parameters.AddWithValue("@Ahora", DateTime.Now);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
