using System;
using System.Data.SqlClient;
using LORVAVEX.PROCNASA;

namespace LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer
{
    /// <summary>
    /// Acceso al catálogo de libros (dbMAESTRA): el bloque activo (dbCONF_BLOQ) cuya descripción
    /// menciona el libro da la tabla física que guarda sus registros (TAB_ENC).
    /// </summary>
    public class CLS_MAESTRA
    {
        /// <summary>
        /// Toma la conexión del sistema de la configuración global; el llamador puede cambiarla.
        /// </summary>
        public CLS_MAESTRA()
        {
            this.ConnectionString = GLOBAL.CONFIG?.SystemConnectionString;
        }

        public string ConnectionString { get; set; }

        /// <summary>
        /// Obtiene el nombre de la tabla física del libro; null si el libro no está registrado.
        /// </summary>
        public string GetHeaderTableName(string BookName)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(this.ConnectionString))
                using (SqlCommand command = new SqlCommand("SELECT TOP 1 M.TAB_ENC FROM dbMAESTRA M INNER JOIN dbCONF_BLOQ B ON B.CVE_BLOQ = M.CVE_BLOQ WHERE B.DES_BLOQ LIKE @DES_BLOQ AND B.ESTATUS = 'A' ORDER BY B.CVE_BLOQ", connection))
                {
                    command.Parameters.AddWithValue("@DES_BLOQ", "%" + (BookName ?? string.Empty) + "%");
                    connection.Open();
                    object table = command.ExecuteScalar();
                    return table == null || table == DBNull.Value ? null : table.ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("GetHeaderTableName: {0}", ex.Message));
            }
        }
    }
}
