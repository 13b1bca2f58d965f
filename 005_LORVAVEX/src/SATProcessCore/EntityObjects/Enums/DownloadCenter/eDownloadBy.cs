namespace SATProcessCore.EntityObjects.Enums.DownloadCenter
{
    /// <summary>
    /// Método de descarga de la plantilla: servicio web con web scraping de respaldo (recomendado), sólo servicio web
    /// o sólo web scraping.
    /// </summary>
    public enum eDownloadBy
    {
        Recommended = 0,
        WebService = 1,
        WebScraping = 2
    }
}
