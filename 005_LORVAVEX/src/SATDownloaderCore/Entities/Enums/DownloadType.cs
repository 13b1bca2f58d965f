namespace SATDownloaderCore.Entities.Enums
{
    /// <summary>
    /// Qué baja el descargador: los XML, sólo la revisión de cancelados (metadatos) o ambos.
    /// </summary>
    public enum DownloadType
    {
        XML = 0,
        Canceled = 1,
        Both = 2
    }
}
