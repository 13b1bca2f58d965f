using SATProcessCore.EntityObjects.Enums;
using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess
{
    /// <summary>
    /// Solicitud de descarga de un usuario (un renglón de dbSolicitudUsuario). Los números de los enumeradores son los
    /// que se guardan: una solicitud nueva (0) está EnEspera.
    /// </summary>
    public class CLS_SolicitudUsuario_Info
    {
        public enum Estatus_Solicitud
        {
            EnEspera = 0,
            Procesando = 1,
            Completado = 2,
            Detenido = 3,
            Pendiente = 4,
            EnEsperaDeRecursosDisponibles = 5,
            EsperandoMetadatos = 6,
            Reagendada = 7
        }

        public enum InternalStatus
        {
            Unknown = 0,
            DownloadInvoicesFirst = 1,
            ReadyForDownloadMetadata = 2,
            ReadyForProcess = 3,
            InternalError = 4,
            Done = 5
        }

        /// <summary>0 emitidos, 1 recibidos, 2 ambos.</summary>
        public enum Tipo_Comprobante
        {
            Emitidos = 0,
            Recibidos = 1,
            Emitidos_Recibidos = 2,
            C_Emitidos = Emitidos,
            C_Recibidos = Recibidos,
            Emitido = Emitidos,
            Recibido = Recibidos
        }

        public string IdInterno { get; set; }
        public string Usuario { get; set; }
        public int IdProject { get; set; }
        public DateTime Fecha { get; set; }
        public DateTime FechaInicial { get; set; }
        public DateTime FechaFinal { get; set; }
        public SolicitudSAT.InvoiceType TipoComprobante { get; set; }
        public Estatus_Solicitud EstatusSolicitud { get; set; }
        public InternalStatus Status { get; set; }
        public string Mensaje { get; set; }
        public string ParentUserRequest { get; set; }
        public string GlobalPercentage { get; set; }
        public double PorcentajeDescarga { get; set; }
        public int TotalComprobantes { get; set; }
        public bool IsACheck { get; set; }
        public bool IsScheduled { get; set; }
        public bool IsAHistoric { get; set; }
        public int ScheduledDocumentID { get; set; }
        /// <summary>Descargada por web scraping del portal (no por el servicio web).</summary>
        public bool ByWebScraping { get; set; }
        public SATProcessCore.EntityObjects.Enums.GlobalEnums.DownloadMethod DownloadMethod { get; set; }
        public SATProcessCore.EntityObjects.Enums.GlobalEnums.DownloadType DownloadType { get; set; }
    }
}
