namespace SATDownloaderCore.Entities
{
    /// <summary>
    /// Conexiones y datos del proyecto con que trabaja el descargador.
    /// </summary>
    public class Global
    {
        public string EbookConnectionString { get; set; }
        public string PasswordConnectionString { get; set; }
        public int ProjectId { get; set; }
        public string ProjectName { get; set; }
    }
}
