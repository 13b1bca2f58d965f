namespace SATProcessCore.EntityObjects.Enums
{
    /// <summary>
    /// Cómo y qué se descargó para una solicitud.
    /// </summary>
    public class GlobalEnums
    {
        public enum DownloadMethod
        {
            WebService = 0,
            WebScraping = 1
        }

        public enum DownloadType
        {
            DateRange = 0,
            UUIDs = 1
        }
    }
}
