using SATProcessCore.EntityObjects.Permissions;

namespace SATProcessCore.BusinessLayer.Service
{
    /// <summary>
    /// Proyecto (empresa) que vigila el servicio, con la conexión a su base eBook.
    /// </summary>
    public class ProjectSettings
    {
        public int ProjectId { get; set; }
        public string EbookConnectionString { get; set; }

        public ProjectSettings(Project Project)
        {
            ProjectId = Project.Id;
            EbookConnectionString = Project.EbookConnectionString;
        }
    }
}
