using LORVAVEX.MINETRA.CoreFoundation.Common.BusinessLayer;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.DataLayer.Permissions;
using SATProcessCore.DataLayer.SATProcess;
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.EntityObjects.Permissions;
using SATProcessCore.EntityObjects.SATProcess;
using System.Collections.Generic;
using System.Text;

namespace SATProcessCore.BusinessLayer
{
    /// <summary>
    /// Avisos por correo de los documentos programados (cuando los avisos web están apagados).
    /// </summary>
    public class CLS_Notification_BAL
    {
        /// <summary>
        /// Avisa el resultado de la verificación de cancelados del documento: su estado, el de cada empresa y los CFDI
        /// cancelados nuevos que registró en la bitácora de cancelados de cada proyecto; si sale, los marca como
        /// avisados. True si el correo salió.
        /// </summary>
        public bool SendNotificationCancellation(CLS_SchedulingDocument_Info Document)
        {
            IPermissions permissions = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance();
            StringBuilder body = new StringBuilder();
            body.AppendLine(string.Format("Verificación de cancelados {0}: {1}", Document.SchedulingKey, Document.Information ?? Document.Result));
            List<CLS_BitacoraCanceladosSAT_DAL> books = new List<CLS_BitacoraCanceladosSAT_DAL>();
            int total = 0;
            foreach (CLS_SchedulingCompanies_Info company in Document.Companies)
            {
                body.AppendLine(string.Format("{0}: {1}", company.Rfc, company.Result ?? company.Information));
                Project project = permissions.GetProjectById(company.CompanyId);
                if (project == null)
                    continue;
                CLS_BitacoraCanceladosSAT_DAL book = new CLS_BitacoraCanceladosSAT_DAL(project.EbookConnectionString);
                books.Add(book);
                foreach (CLS_BitacoraCanceladosSAT_Info cancelled in book.GetNewCancelations(Document.Id))
                {
                    body.AppendLine(string.Format("  {0} emisor {1} receptor {2} emitido {3:dd/MM/yyyy} cancelado {4:dd/MM/yyyy} total {5:N2}",
                        cancelled.UUID, cancelled.RFCEmisor, cancelled.RFCReceptor, cancelled.FechaEmision, cancelled.FechaCancelacion, cancelled.Total));
                    total++;
                }
            }
            body.AppendLine(string.Format("Se registraron cambio de estatus en {0} CFDI(s).", total));

            if (!new CLS_Notifications_BAL().Send(string.Format("Verificación de cancelados ({0})", Document.SchedulingKey), body.ToString()))
                return false;
            books.ForEach(x => x.MarkAsSent(Document.Id));
            return true;
        }
    }
}
