using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATWSProcess
{
    /// <summary>
    /// UUID cancelados del RFC en el periodo (fecha de emisión): en la base (gMaestraSAT, CanceladoSAT) y según el SAT
    /// (gMetadatosSAT, Estatus 0).
    /// </summary>
    public class CLS_MetadatosSAT_DAL
    {
        private readonly string ConnectionString;

        public CLS_MetadatosSAT_DAL(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        public List<string> GetCanceledEmitedOnDb(DateTime FechaInicial, DateTime FechaFinal, string Rfc)
        {
            return Uuids("SELECT UUIDSAT FROM gMaestraSAT WHERE CanceladoSAT = 1 AND NUM_DOC > 0 AND RFCEmisorSAT = @Rfc AND FechaFacturacionSAT >= @Inicio AND FechaFacturacionSAT <= @Fin", FechaInicial, FechaFinal, Rfc);
        }

        public List<string> GetCanceledEmitedOnSAT(DateTime FechaInicial, DateTime FechaFinal, string Rfc)
        {
            return Uuids("SELECT UUID FROM gMetadatosSAT WHERE Estatus = 0 AND RfcEmisor = @Rfc AND FechaEmision >= @Inicio AND FechaEmision <= @Fin", FechaInicial, FechaFinal, Rfc);
        }

        public List<string> GetCanceledReceivedOnDb(DateTime FechaInicial, DateTime FechaFinal, string Rfc)
        {
            return Uuids("SELECT UUIDSAT FROM gMaestraSAT WHERE CanceladoSAT = 1 AND NUM_DOC > 0 AND RFCReceptorSAT = @Rfc AND FechaFacturacionSAT >= @Inicio AND FechaFacturacionSAT <= @Fin", FechaInicial, FechaFinal, Rfc);
        }

        public List<string> GetCanceledReceivedOnSAT(DateTime FechaInicial, DateTime FechaFinal, string Rfc)
        {
            return Uuids("SELECT UUID FROM gMetadatosSAT WHERE Estatus = 0 AND RfcReceptor = @Rfc AND FechaEmision >= @Inicio AND FechaEmision <= @Fin", FechaInicial, FechaFinal, Rfc);
        }

        private List<string> Uuids(string Sql, DateTime FechaInicial, DateTime FechaFinal, string Rfc)
        {
            List<string> list = new List<string>();
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand command = new SqlCommand(Sql, connection))
            {
                command.Parameters.AddWithValue("@Rfc", Rfc ?? "");
                command.Parameters.AddWithValue("@Inicio", FechaInicial);
                command.Parameters.AddWithValue("@Fin", FechaFinal);
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        list.Add(reader[0].ToString());
                }
            }
            return list;
        }
    }
}
