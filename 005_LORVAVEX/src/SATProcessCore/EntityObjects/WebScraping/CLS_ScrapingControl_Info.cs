using System;

namespace SATProcessCore.EntityObjects.WebScraping
{
    /// <summary>
    /// Control diario de descargas por web scraping de un proyecto (dbScrapingControl de la base central).
    /// </summary>
    public class CLS_ScrapingControl_Info
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public DateTime Fecha { get; set; }
        public int TotalDownloaded { get; set; }
        public bool Available { get; set; }
    }
}
