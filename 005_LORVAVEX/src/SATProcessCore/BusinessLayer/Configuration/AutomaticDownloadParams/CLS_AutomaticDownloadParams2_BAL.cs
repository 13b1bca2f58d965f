using System;
using System.Data.SqlClient;

namespace SATProcessCore.BusinessLayer.Configuration.AutomaticDownloadParams
{
    /// <summary>
    /// Parámetros de descarga automática de un proyecto.
    /// </summary>
    public class CLS_AutomaticDownloadParams2_Info
    {
        public int ProjectId { get; set; }
        /// <summary>Máximo de CFDI por día por web scraping.</summary>
        public int LimiteCfdi { get; set; }
    }

    /// <summary>
    /// Parámetros de descarga automática de los proyectos (dbAutomaticDownloadParams de la base central).
    /// </summary>
    public class CLS_AutomaticDownloadParams2_BAL
    {
        private readonly string ConnectionString;

        public CLS_AutomaticDownloadParams2_BAL(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// Los parámetros del proyecto; null si no tiene.
        /// </summary>
        public CLS_AutomaticDownloadParams2_Info findOneByProjectId(int ProjectId)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand command = new SqlCommand("SELECT LimiteCfdi FROM dbAutomaticDownloadParams WHERE ProjectId = @ProjectId", connection))
            {
                command.Parameters.AddWithValue("@ProjectId", ProjectId);
                connection.Open();
                object limite = command.ExecuteScalar();
                return limite == null ? null : new CLS_AutomaticDownloadParams2_Info { ProjectId = ProjectId, LimiteCfdi = Convert.ToInt32(limite) };
            }
        }
    }
}
