using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.PROCNASA;
using System;
using System.Data.SqlClient;

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks
{
    /// <summary>
    /// Libro de la compañía (gCompania, registrado en dbMAESTRA): el renglón con los datos de la empresa de la base.
    /// </summary>
    public class CLS_CompaniaBAL
    {
        /// <summary>
        /// Base de la empresa; por omisión la del sistema.
        /// </summary>
        public string ConnectionString { get; set; } = GLOBAL.CONFIG?.SystemConnectionString;

        /// <summary>
        /// Datos de la empresa; el libro debe tener su renglón.
        /// </summary>
        public CLS_CompaniaInfo GetCompaniaInfo()
        {
            try
            {
                string table = new CLS_MAESTRA { ConnectionString = this.ConnectionString }.GetHeaderTableName("gCompania");
                if (string.IsNullOrWhiteSpace(table))
                {
                    throw new Exception("El libro gCompania no está registrado en la base.");
                }
                using (SqlConnection connection = new SqlConnection(this.ConnectionString))
                using (SqlCommand command = new SqlCommand(string.Format("SELECT TOP 1 Rfc, RazonSocial, NombreComercial FROM [{0}]", table), connection))
                {
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (!reader.Read())
                        {
                            throw new Exception("No hay datos de la compañía.");
                        }
                        return new CLS_CompaniaInfo
                        {
                            Rfc = reader["Rfc"] as string,
                            RazonSocial = reader["RazonSocial"] as string,
                            NombreComercial = reader["NombreComercial"] as string
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("GetCompaniaInfo: {0}", ex.Message));
            }
        }
    }
}
