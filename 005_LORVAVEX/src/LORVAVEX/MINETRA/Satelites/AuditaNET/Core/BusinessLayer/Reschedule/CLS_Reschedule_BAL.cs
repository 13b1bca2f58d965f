using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using SATProcessCore.BusinessLayer.DownloadCenter;
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.EntityObjects.Enums.DownloadCenter;
using SATProcessCore.Global;
using System;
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
            Parent.GlobalPercentage = "100%";
            Parent.Mensaje = string.Empty;
            SolicitudUsuarioBAL.Save(Parent);
            return true;
        }

        /// <summary>
        /// Reprograma una solicitud de un documento programado en el documento que lo reprograma: le agrega la empresa
        /// de la solicitud (por iniciar) y una solicitud hija en espera con el mismo periodo, que la completa al
        /// terminar (CompleteParentRequest). Con SendNotification avisa que inició la descarga reprogramada. Devuelve
        /// false si ningún documento reprograma al de la solicitud.
        /// </summary>
        public bool RescheduleUserRequest(CLS_SolicitudUsuario_Info UserRequest, bool SendNotification)
        {
            var standardSchedulingDocument = new CLS_StandardSchedulingDocument(new CLS_SchedulingDocument_BAL(""), new CLS_SchedulingCompanies_BAL(""), "");
            CLS_SchedulingDocument_Info rescheduledDocument = standardSchedulingDocument.GetRescheduledDocument(UserRequest.ScheduledDocumentID);
            if (rescheduledDocument == null)
                return false;

            if (!rescheduledDocument.Companies.Any(x => x.CompanyId == UserRequest.IdProject))
            {
                CLS_SchedulingCompanies_Info company = standardSchedulingDocument.GetScheduledDocument(UserRequest.ScheduledDocumentID)?.Companies.Find(x => x.CompanyId == UserRequest.IdProject);
                standardSchedulingDocument.SchedulingCompanies.Save(new CLS_SchedulingCompanies_Info
                {
                    SchedulingDocumentId = rescheduledDocument.Id,
                    CompanyId = UserRequest.IdProject,
                    Rfc = company?.Rfc,
                    Status = eStatus.TOSTART,
                    DownloadStatus = eStatus.TOSTART,
                    VerificationStatus = eStatus.TOSTART
                });
            }

            SolicitudUsuarioBAL.Save(new CLS_SolicitudUsuario_Info
            {
                IdInterno = Guid.NewGuid().ToString("N"),
                Usuario = UserRequest.Usuario,
                IdProject = UserRequest.IdProject,
                Fecha = Funciones.GetDateTimeNow(),
                FechaInicial = UserRequest.FechaInicial,
                FechaFinal = UserRequest.FechaFinal,
                TipoComprobante = UserRequest.TipoComprobante,
                EstatusSolicitud = CLS_SolicitudUsuario_Info.Estatus_Solicitud.EnEspera,
                Status = CLS_SolicitudUsuario_Info.InternalStatus.Unknown,
                ParentUserRequest = UserRequest.IdInterno,
                GlobalPercentage = "NA",
                IsACheck = UserRequest.IsACheck,
                IsScheduled = true,
                IsAHistoric = UserRequest.IsAHistoric,
                ScheduledDocumentID = rescheduledDocument.Id
            });

            if (SendNotification)
                standardSchedulingDocument.SendRescheduleNotification(rescheduledDocument, true);
            return true;
        }
    }
}
