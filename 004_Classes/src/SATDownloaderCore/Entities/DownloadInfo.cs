using System;

namespace SATDownloaderCore.Entities
{
    /// <summary>
    /// Lo que se pide al descargador: periodo, emitidos y/o recibidos, carpeta de salida y carpeta de la e.firma.
    /// </summary>
    public class DownloadInfo
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool Emited { get; set; }
        public bool Received { get; set; }
        public string OutputFolder { get; set; }
        public string CerFolder { get; set; }
    }
}
