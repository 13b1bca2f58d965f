namespace SATDownloaderCore.Entities
{
    /// <summary>
    /// Banderas de importación automática de SATBrowserConfig que recibe AuditaNET.exe.
    /// </summary>
    public class AuditaNETConfiguration
    {
        public bool AutoImportClient { get; set; }
        public bool AutoImportSupplier { get; set; }
        public bool AutoImportSupplierProduct { get; set; }
        public bool AutoImportProduct { get; set; }
        public bool AutoImportWorker { get; set; }
        public bool AutoImportWorkerProduct { get; set; }
    }
}
