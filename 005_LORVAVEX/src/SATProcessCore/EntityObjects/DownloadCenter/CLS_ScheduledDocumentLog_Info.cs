using SATProcessCore.EntityObjects.Enums;
using System;

namespace SATProcessCore.EntityObjects.DownloadCenter
{
    /// <summary>
    /// Entrada de la bitácora de una solicitud de un documento programado (renglón de dbScheduledDocumentLog).
    /// </summary>
    public class CLS_ScheduledDocumentLog_Info
    {
        public long Id { get; set; }
        public int ScheduledDocumentID { get; set; }
        public string IdSolicitudUsuario { get; set; }
        public eLogType LogType { get; set; }
        public string Step { get; set; }
        public string Message { get; set; }
        public eLogLevel LogLevel { get; set; }
        public DateTime Fecha { get; set; }
    }
}
