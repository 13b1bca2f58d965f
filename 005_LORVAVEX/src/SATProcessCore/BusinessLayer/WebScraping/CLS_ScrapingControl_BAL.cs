using SATProcessCore.EntityObjects.WebScraping;
using System;
using System.Data.SqlClient;

namespace SATProcessCore.BusinessLayer.WebScraping
{
    /// <summary>
    /// Control diario de descargas por web scraping de cada proyecto (dbScrapingControl de la base central).
    /// </summary>
    public class CLS_ScrapingControl_BAL
    {
        private readonly string ConnectionString;

        public CLS_ScrapingControl_BAL(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// El control de hoy del proyecto; uno nuevo (Id 0, disponible) si hoy no hay.
        /// </summary>
        public CLS_ScrapingControl_Info GetCurrentEntityObject(int ProjectId)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand command = new SqlCommand("SELECT Id, TotalDownloaded, Available FROM dbScrapingControl WHERE ProjectId = @ProjectId AND Fecha = @Fecha", connection))
            {
                command.Parameters.AddWithValue("@ProjectId", ProjectId);
                command.Parameters.AddWithValue("@Fecha", DateTime.Today);
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    CLS_ScrapingControl_Info info = new CLS_ScrapingControl_Info { ProjectId = ProjectId, Fecha = DateTime.Today, Available = true };
                    if (reader.Read())
                    {
                        info.Id = Convert.ToInt32(reader["Id"]);
                        info.TotalDownloaded = Convert.ToInt32(reader["TotalDownloaded"]);
                        info.Available = Convert.ToBoolean(reader["Available"]);
                    }
                    return info;
                }
            }
        }

        /// <summary>
        /// Agrega (Id 0) o actualiza el control; regresa su Id.
        /// </summary>
        public int Save(CLS_ScrapingControl_Info Info)
        {
            string sql = Info.Id == 0
                ? "INSERT INTO dbScrapingControl (ProjectId, Fecha, TotalDownloaded, Available) VALUES (@ProjectId, @Fecha, @TotalDownloaded, @Available); SELECT SCOPE_IDENTITY();"
                : "UPDATE dbScrapingControl SET TotalDownloaded = @TotalDownloaded, Available = @Available WHERE Id = @Id; SELECT @Id;";
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                command.Parameters.AddWithValue("@Id", Info.Id);
                command.Parameters.AddWithValue("@ProjectId", Info.ProjectId);
                command.Parameters.AddWithValue("@Fecha", Info.Fecha);
                command.Parameters.AddWithValue("@TotalDownloaded", Info.TotalDownloaded);
                command.Parameters.AddWithValue("@Available", Info.Available);
                connection.Open();
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }
    }
}
