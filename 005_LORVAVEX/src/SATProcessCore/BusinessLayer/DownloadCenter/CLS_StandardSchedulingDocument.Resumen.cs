using LORVAVEX.MINETRA.CoreFoundation.Common.BusinessLayer;
using Newtonsoft.Json;
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.Global;
using SATProcessCore.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SATProcessCore.BusinessLayer.DownloadCenter
{
    /// <summary>
    /// Lo que usa el resumen de los documentos programados del monitor: lectura del documento que reprograma a otro,
    /// avisos de la reprogramación y de la verificación, y la exportación al servicio web.
    /// </summary>
    public partial class CLS_StandardSchedulingDocument
    {
        /// <summary>
        /// El documento que reprograma al del Id (su RescheduledDocumentId es ese Id), con sus empresas; null si no
        /// lo reprograma ninguno.
        /// </summary>
        public CLS_SchedulingDocument_Info GetRescheduledDocument(int Id)
        {
            return WithCompanies(SchedulingDocument.GetByRescheduledDocumentId(Id));
        }

        /// <summary>
        /// Aviso de que la descarga reprogramada por el documento terminó correctamente.
        /// </summary>
        public bool SendRescheduleCorrectNotification(CLS_SchedulingDocument_Info Document)
        {
            return new CLS_Notifications_BAL().Send(
                string.Format("Reprogramación del documento {0} ({1}) completada", Document.DocumentKey, Document.SchedulingKey),
                string.Format("La descarga reprogramada del documento {0} terminó correctamente.{1}", Document.RescheduledDocumentId, CompaniesText(Document)));
        }

        /// <summary>
        /// Aviso de que la descarga reprogramada por el documento terminó con errores; una vez enviado, el documento
        /// queda como enviado (Sent) y no se vuelve a avisar.
        /// </summary>
        public bool SendRescheduleErrorNotification(CLS_SchedulingDocument_Info Document)
        {
            return SendAndMarkAsSent(Document,
                string.Format("Reprogramación del documento {0} ({1}) con errores", Document.DocumentKey, Document.SchedulingKey),
                string.Format("La descarga reprogramada del documento {0} terminó con errores: {1}{2}", Document.RescheduledDocumentId, Document.Information, CompaniesText(Document)));
        }

        /// <summary>
        /// Aviso de que la verificación de las descargas del documento terminó con errores; una vez enviado, el
        /// documento queda como enviado (Sent) y no se vuelve a avisar.
        /// </summary>
        public bool SendNotificationOfIncorrectDocumentVerification(CLS_SchedulingDocument_Info Document)
        {
            return SendAndMarkAsSent(Document,
                string.Format("Verificación incorrecta del documento {0} ({1})", Document.DocumentKey, Document.SchedulingKey),
                string.Format("La verificación de las descargas del documento {0} terminó con errores: {1}{2}", Document.Id, Document.Information, CompaniesText(Document)));
        }

        /// <summary>
        /// Exporta el documento, con sus empresas y los campos de su plantilla, al servicio web (Settings
        /// ScheduledDocumentWSURL) y lo marca como enviado (SentToWS). Una respuesta sin éxito o un error de
        /// conexión se registra en la bitácora y hace fallar la tarea.
        /// </summary>
        public async Task SaveWSScheduledDocumentAsync(CLS_SchedulingDocument_Info Document, CLS_DownloadCenterTemplateFields_Info TemplateFields)
        {
            try
            {
                string json = JsonConvert.SerializeObject(new { Document, TemplateFields });
                using (HttpClient client = new HttpClient())
                using (StringContent content = new StringContent(json, Encoding.UTF8, "application/json"))
                using (HttpResponseMessage response = await client.PostAsync(Settings.Default.ScheduledDocumentWSURL, content))
                {
                    response.EnsureSuccessStatusCode();
                }
                SchedulingDocument.UpdateSentToWSField(Document.Id, true);
                Document.SentToWS = true;
            }
            catch (Exception ex)
            {
                Funciones.Log(string.Format("SaveWSScheduledDocumentAsync [{0}]: {1}", Document.Id, ex.Message), nameof(SaveWSScheduledDocumentAsync));
                throw;
            }
        }

        private CLS_SchedulingDocument_Info WithCompanies(CLS_SchedulingDocument_Info Document)
        {
            if (Document != null)
                Document.Companies = SchedulingCompanies.GetBySchedulingDocument(Document.Id);
            return Document;
        }

        private bool SendAndMarkAsSent(CLS_SchedulingDocument_Info Document, string Subject, string Body)
        {
            if (!new CLS_Notifications_BAL().Send(Subject, Body))
                return false;
            SchedulingDocument.UpdateSentField(Document, true);
            return true;
        }

        private static string CompaniesText(CLS_SchedulingDocument_Info Document)
        {
            return string.Concat((Document.Companies ?? new List<CLS_SchedulingCompanies_Info>())
                .Select(x => string.Format("{0}{1}: {2:0.##} % {3}", Environment.NewLine, x.Rfc ?? x.CompanyId.ToString(), x.ProgressPorcentage, x.Information)));
        }
    }
}
