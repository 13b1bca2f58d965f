using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Reschedule;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service;
using SATProcessCore.BusinessLayer.DownloadCenter;
using SATProcessCore.BusinessLayer.SATWSProcess;
using SATProcessCore.EntityObjects.Permissions;
using static LORVAVEX.PROCNASA.GLOBAL;

namespace SATProcessCore.BusinessLayer.Service
{
    /// <summary>
    /// Proyecto (empresa) que vigila el servicio, con la conexión a su base eBook y los negocios de sus solicitudes:
    /// las de usuario en la base central del sistema (CONFIG), las del SAT, los conteos diarios y el control en la
    /// base del proyecto.
    /// </summary>
    public class ProjectSettings
    {
        public int ProjectId { get; set; }
        public string EbookConnectionString { get; set; }

        public SolicitudUsuarioBALDefault CentralSolicitudUsuario_BAL { get; set; }
        public SolicitudSAT_BAL Solicitud_BAL { get; set; }
        public CLS_SatCfdiDiario_BAL DailyBAL { get; set; }
        public CLS_ControlSolicitud_BAL ControlSolicitud_BAL { get; set; }
        public CLS_Reschedule_BAL RescheduleBAL { get; set; }
        public CLS_ScheduledDocumentLog_BAL ScheduledDocumentLogBAL { get; set; }
        public CLS_StandardSchedulingDocument StandardSchedulingDocumentBAL { get; set; }

        public ProjectSettings(Project Project)
        {
            ProjectId = Project.Id;
            EbookConnectionString = Project.EbookConnectionString;
            CentralSolicitudUsuario_BAL = new SolicitudUsuarioBALDefault(CONFIG.SystemConnectionString);
            Solicitud_BAL = new SolicitudSAT_BAL(EbookConnectionString) { ProjectId = ProjectId };
            DailyBAL = new CLS_SatCfdiDiario_BAL(EbookConnectionString);
            ControlSolicitud_BAL = new CLS_ControlSolicitud_BAL(EbookConnectionString);
            RescheduleBAL = new CLS_Reschedule_BAL(CentralSolicitudUsuario_BAL);
            ScheduledDocumentLogBAL = new CLS_ScheduledDocumentLog_BAL(CONFIG.SystemConnectionString);
            StandardSchedulingDocumentBAL = new CLS_StandardSchedulingDocument(new CLS_SchedulingDocument_BAL(CONFIG.SystemConnectionString),
                new CLS_SchedulingCompanies_BAL(CONFIG.SystemConnectionString), CONFIG.SystemConnectionString);
        }
    }
}
