using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace SATProcessCore.DataLayer
{
    /// <summary>
    /// Consultas del cuadre de metadatos contra CFDI en la base de una empresa: el libro de metadatos
    /// (gMetadatosSAT) contra el de comprobantes (gMaestraSAT), por UUID. Las tablas físicas salen de dbMAESTRA.
    /// </summary>
    public class CLS_CuadresGlobales_DAL
    {
        private readonly string ConnectionString;

        public CLS_CuadresGlobales_DAL(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// Metadatos y, de ellos, los que tienen CFDI, por número de mes del año; sólo los meses con metadatos.
        /// </summary>
        public Dictionary<int, Tuple<int, int>> GetTotalesPorMes(int anio)
        {
            string sql = string.Format(@"SELECT DATEDIFF(month, @Desde, M.FechaEmision) + 1 AS NUMEROMES, COUNT(*) AS METADATOS, COUNT(C.UUIDSAT) AS CFDI
FROM [{0}] M
LEFT JOIN (SELECT DISTINCT UUIDSAT FROM [{1}]) C ON C.UUIDSAT = M.UUID
WHERE M.FechaEmision >= @Desde AND M.FechaEmision < @Hasta
GROUP BY DATEDIFF(month, @Desde, M.FechaEmision)", GetTableName("gMetadatosSAT"), GetTableName("gMaestraSAT"));
            Dictionary<int, Tuple<int, int>> totales = new Dictionary<int, Tuple<int, int>>();
            foreach (DataRow row in Consultar(sql, new DateTime(anio, 1, 1), new DateTime(anio + 1, 1, 1)).Rows)
            {
                totales[Convert.ToInt32(row["NUMEROMES"])] = Tuple.Create(Convert.ToInt32(row["METADATOS"]), Convert.ToInt32(row["CFDI"]));
            }
            return totales;
        }

        /// <summary>
        /// Metadatos del mes cuyo UUID no está en el libro de comprobantes.
        /// </summary>
        public DataTable GetComprobantesFaltantes(int anio, int mes)
        {
            string sql = string.Format(@"SELECT M.UUID, M.RfcEmisor, M.NombreEmisor, M.RfcReceptor, M.NombreReceptor, M.FechaEmision, M.Monto, M.EfectoComprobante, M.Estatus
FROM [{0}] M
WHERE M.FechaEmision >= @Desde AND M.FechaEmision < @Hasta
AND NOT EXISTS (SELECT 1 FROM [{1}] C WHERE C.UUIDSAT = M.UUID)
ORDER BY M.FechaEmision", GetTableName("gMetadatosSAT"), GetTableName("gMaestraSAT"));
            DateTime desde = new DateTime(anio, mes, 1);
            return Consultar(sql, desde, desde.AddMonths(1));
        }

        private string GetTableName(string libro)
        {
            string table = new CLS_MAESTRA { ConnectionString = this.ConnectionString }.GetHeaderTableName(libro);
            if (string.IsNullOrWhiteSpace(table))
            {
                throw new Exception(string.Format("El libro {0} no está registrado en la base de la empresa.", libro));
            }
            return table;
        }

        private DataTable Consultar(string sql, DateTime desde, DateTime hasta)
        {
            using (SqlConnection connection = new SqlConnection(this.ConnectionString))
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                command.Parameters.Add("@Desde", SqlDbType.DateTime).Value = desde;
                command.Parameters.Add("@Hasta", SqlDbType.DateTime).Value = hasta;
                DataTable table = new DataTable();
                new SqlDataAdapter(command).Fill(table);
                return table;
            }
        }
    }
}
