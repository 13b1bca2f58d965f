namespace SATDownloaderCore.Classes
{
    /// <summary>
    /// Conexiones y proyecto en uso, tomados de Projects.sys, Lorvavex.sys o del servicio de licencias.
    /// </summary>
    public static class Global
    {
        public static string EbookConnectionString { get; set; }
        public static string PasswordConnectionString { get; set; }
        public static int ProjectId { get; set; }
        public static string ProjectName { get; set; }
    }
}
