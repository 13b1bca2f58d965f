namespace SATProcessCore.EntityObjects
{
    /// <summary>
    /// Configuración general del proyecto para las descargas del portal: la CIEC, si los emitidos cancelados se
    /// descargan completos, qué catálogos se dan de alta al importar y la fecha con que se importa.
    /// </summary>
    public class CLS_GeneralConfig_Info
    {
        public string ContrasenaSAT { get; set; }
        public bool DownloadCanceledIssuedInvoices { get; set; }
        public bool AutoImmportClient { get; set; }
        public bool AutoImmportTrabajador { get; set; }
        public bool AutoImmportSupplier { get; set; }
        public bool AutoImmportProduct { get; set; }
        public bool AutoImportTrabajadorProduct { get; set; }
        public bool AutoImportSupplierProduct { get; set; }
        public int TipoFecha { get; set; }
    }
}
