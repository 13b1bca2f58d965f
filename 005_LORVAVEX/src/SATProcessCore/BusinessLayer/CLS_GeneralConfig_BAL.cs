using SATProcessCore.EntityObjects;
using System;
using System.Data.SqlClient;

namespace SATProcessCore.BusinessLayer
{
    /// <summary>
    /// Configuración general del proyecto (dbGeneralConfig de su base, un renglón).
    /// </summary>
    public class CLS_GeneralConfig_BAL
    {
        private readonly string ConnectionString;

        public CLS_GeneralConfig_BAL(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// La configuración; sin renglón, la de omisión (todo apagado, sin CIEC).
        /// </summary>
        public CLS_GeneralConfig_Info GetGeneralConfigInfo()
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand command = new SqlCommand(@"SELECT TOP 1 ContrasenaSAT, DownloadCanceledIssuedInvoices, AutoImportClient, AutoImportTrabajador, AutoImportSupplier,
    AutoImportProduct, AutoImportTrabajadorProduct, AutoImportSupplierProduct, TipoFecha FROM dbGeneralConfig", connection))
            {
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return new CLS_GeneralConfig_Info();
                    return new CLS_GeneralConfig_Info
                    {
                        ContrasenaSAT = reader["ContrasenaSAT"] as string,
                        DownloadCanceledIssuedInvoices = Convert.ToBoolean(reader["DownloadCanceledIssuedInvoices"]),
                        AutoImmportClient = Convert.ToBoolean(reader["AutoImportClient"]),
                        AutoImmportTrabajador = Convert.ToBoolean(reader["AutoImportTrabajador"]),
                        AutoImmportSupplier = Convert.ToBoolean(reader["AutoImportSupplier"]),
                        AutoImmportProduct = Convert.ToBoolean(reader["AutoImportProduct"]),
                        AutoImportTrabajadorProduct = Convert.ToBoolean(reader["AutoImportTrabajadorProduct"]),
                        AutoImportSupplierProduct = Convert.ToBoolean(reader["AutoImportSupplierProduct"]),
                        TipoFecha = Convert.ToInt32(reader["TipoFecha"])
                    };
                }
            }
        }
    }
}
