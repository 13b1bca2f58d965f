using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using SATProcessCore.EntityObjects.Enums;
using System.Collections.Generic;
using System.Linq;

namespace SATProcessCore.BusinessLayer.SATWSProcess
{
    /// <summary>
    /// Negocios de las solicitudes enviadas al SAT, sobre la base cuya cadena de conexión recibe.
    /// </summary>
    public class CLS_Solicitud_BAL
    {
        /// <summary>Cadena de conexión a la base del proyecto.</summary>
        public string ConnectionString { get; set; }

        public CLS_Solicitud_BAL(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// Solicitudes del SAT de la solicitud de usuario que aún no están finalizadas.
        /// </summary>
        public List<CLS_SolicitudInfo> GetRequestsInfoByIDRequest(string IdSolicitudUsuario)
        {
            return GetAllSATRequestsByIDRequest(IdSolicitudUsuario).FindAll(x => x.EstatusAuditaNET != SolicitudSAT.Status.Finalizado);
        }

        /// <summary>
        /// Todas las solicitudes del SAT de la solicitud de usuario.
        /// </summary>
        public List<CLS_SolicitudInfo> GetAllSATRequestsByIDRequest(string IdSolicitudUsuario)
        {
            return new CLS_Solicitud_DAL(ConnectionString).GetByIdSolicitudUsuario(IdSolicitudUsuario);
        }

        /// <summary>
        /// Solicitudes que salieron de dividir el padre de esta solicitud (sus hermanas, ella incluida).
        /// </summary>
        public List<CLS_SolicitudInfo> GetSATRequestsByParentID(CLS_SolicitudInfo Solicitud)
        {
            return new CLS_Solicitud_DAL(ConnectionString).GetByPadre(Solicitud.Padre);
        }

        /// <summary>
        /// La solicitud con ese identificador del SAT; null si no existe.
        /// </summary>
        public CLS_SolicitudInfo GetByIdGenerico(string IdSolicitud)
        {
            return new CLS_Solicitud_DAL(ConnectionString).GetByIdSolicitud(IdSolicitud);
        }

        /// <summary>
        /// Solicitudes con alguno de esos estados.
        /// </summary>
        public List<CLS_SolicitudInfo> GetRequestsByStatus(params SolicitudSAT.Status[] Status)
        {
            return new CLS_Solicitud_DAL(ConnectionString).GetByEstatus(Status.Select(x => (int)x).ToArray());
        }

        public void Save(CLS_SolicitudInfo Solicitud)
        {
            new CLS_Solicitud_DAL(ConnectionString).Save(Solicitud);
        }
    }
}
