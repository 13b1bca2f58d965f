namespace SATProcessCore.EntityObjects.Enums.DownloadCenter
{
    /// <summary>
    /// Estado de un documento programado del centro de descargas y de cada una de sus empresas (se guarda como número).
    /// </summary>
    public enum eStatus
    {
        TOSTART = 0,
        INPROGRESS = 1,
        FINISHED = 2,
        DOWNLOAD_ERROR = 3,
        RESCHEDULE = 4,
        UNKNOWN = 5
    }

    /// <summary>
    /// Cómo se ejecuta un documento programado: una vez (PUNCTUAL, que también se llama UNICA) o recurrente.
    /// </summary>
    public enum eExecutionType
    {
        PUNCTUAL = 0,
        RECURRENTE = 1,
        UNICA = PUNCTUAL
    }
}
