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
    }
}
