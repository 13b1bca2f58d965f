using SATProcessCore.EntityObjects.Enums;
using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess
{
    /// <summary>
    /// Solicitud de descarga enviada al SAT (un renglón de dbSolicitudSAT en la base del proyecto).
    /// </summary>
    public class CLS_SolicitudInfo
    {
        public long Id { get; set; }

        /// <summary>Proyecto dueño de la base de donde se leyó la solicitud; no se guarda en la tabla.</summary>
        public int ProjectId { get; set; }

        public string IdSolicitud { get; set; }
        public string IdSolicitudUsuario { get; set; }
        public string TipoSolicitud { get; set; }
        public string Padre { get; set; }
        public string Mensaje { get; set; }
        public string CodEstatus { get; set; }
        public DateTime FechaInicial { get; set; }
        public DateTime FechaFinal { get; set; }
        public bool Procesando { get; set; }

        /// <summary>Estado de la solicitud en su proceso (SAT, descarga, extracción, importación).</summary>
        public SolicitudSAT.Status Status { get; set; }

        /// <summary>Estado con que el servicio da por cerrada (Finalizado) o no la solicitud.</summary>
        public SolicitudSAT.Status EstatusAuditaNET { get; set; }

        public SolicitudSAT.InvoiceType InvoiceType { get; set; }

        /// <summary>RFC de la e.firma con que se hizo la solicitud.</summary>
        public string RFCSolicitante { get; set; }

        /// <summary>Comprobantes que el SAT dice tener para la solicitud.</summary>
        public int NumeroCFDIs { get; set; }

        /// <summary>Paquetes que el SAT preparó, separados por coma.</summary>
        public string Paquetes { get; set; }
    }
}
