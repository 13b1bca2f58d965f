using SATDownloaderCore.Entities.Enums;
using System;

namespace SATDownloaderCore.Entities
{
    /// <summary>
    /// Una descarga del portal: periodo, tipos, RFC, carpetas de la e.firma y de salida, CIEC y qué se descarga.
    /// </summary>
    public class DownloadInfo
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool Emited { get; set; }
        public bool Received { get; set; }
        public string OutputFolder { get; set; }
        public string Rfc { get; set; }
        public string CerFolder { get; set; }
        public string Ciec { get; set; }
        public DownloadType DownloadType { get; set; }
    }
}
