namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.ConstantsObjects.DownloadCenter
{
    /// <summary>
    /// Claves de los documentos programados que no son documentos del portal: se atienden como solicitudes de CFDI o
    /// metadatos, o como verificación de cancelados. Cualquier otra clave (la opinión de cumplimiento, por ejemplo) se
    /// descarga del portal.
    /// </summary>
    public static class CLS_DocumentKeys
    {
        public const string CD_CFDI = "CD_CFDI";
        public const string CD_METADATOS = "CD_METADATOS";
        public const string CD_CANCELADOS = "CD_CANCELADOS";

        public static readonly string[] Requests = { CD_CFDI, CD_METADATOS, CD_CANCELADOS };
    }
}
