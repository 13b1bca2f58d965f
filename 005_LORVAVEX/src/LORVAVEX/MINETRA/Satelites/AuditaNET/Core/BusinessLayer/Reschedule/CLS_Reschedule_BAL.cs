using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using System.Linq;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Reschedule
{
    /// <summary>
    /// Solicitudes de usuario reprogramadas: una solicitud programada puede tener hijas (ParentUserRequest) que la
    /// completan por partes.
    /// </summary>
    public class CLS_Reschedule_BAL
    {
        private readonly CLS_SolicitudUsuario_BAL SolicitudUsuarioBAL;

        public CLS_Reschedule_BAL(CLS_SolicitudUsuario_BAL SolicitudUsuarioBAL)
        {
            this.SolicitudUsuarioBAL = SolicitudUsuarioBAL;
        }

        /// <summary>
        /// Completa la solicitud padre cuando todas sus hijas están completadas: Completado/Done, con la suma de sus
        /// comprobantes y el 100 %. Devuelve si la completó.
        /// </summary>
        public bool CompleteParentRequest(CLS_SolicitudUsuario_Info Parent)
        {
            var children = SolicitudUsuarioBAL.GetChildUserRequests(Parent.IdInterno);
            if (!children.Any() || children.Any(x => x.EstatusSolicitud != CLS_SolicitudUsuario_Info.Estatus_Solicitud.Completado))
                return false;

            Parent.EstatusSolicitud = CLS_SolicitudUsuario_Info.Estatus_Solicitud.Completado;
            Parent.Status = CLS_SolicitudUsuario_Info.InternalStatus.Done;
            Parent.TotalComprobantes = children.Sum(x => x.TotalComprobantes);
            Parent.PorcentajeDescarga = 100;
            Parent.GlobalPercentage = "100";
            Parent.Mensaje = string.Empty;
            SolicitudUsuarioBAL.Save(Parent);
            return true;
        }
    }
}
