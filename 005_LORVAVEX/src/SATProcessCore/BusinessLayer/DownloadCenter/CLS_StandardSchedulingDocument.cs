using LORVAVEX.MINETRA.CoreFoundation.Common.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.ConstantsObjects.DownloadCenter;
using SATDownloaderCore.Global.Struct;
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.EntityObjects.Enums.DownloadCenter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SATProcessCore.BusinessLayer.DownloadCenter
{
    /// <summary>
    /// Manejo de los documentos programados con sus empresas: lectura, guardado, avisos y la preinscripción de la
    /// siguiente ejecución de los recurrentes.
    /// </summary>
    public partial class CLS_StandardSchedulingDocument
    {
        public CLS_SchedulingDocument_BAL SchedulingDocument { get; private set; }
        public CLS_SchedulingCompanies_BAL SchedulingCompanies { get; private set; }

        public CLS_StandardSchedulingDocument(CLS_SchedulingDocument_BAL SchedulingDocument, CLS_SchedulingCompanies_BAL SchedulingCompanies, string ConnectionString)
        {
            this.SchedulingDocument = SchedulingDocument;
            this.SchedulingCompanies = SchedulingCompanies;
        }

        /// <summary>
        /// Documentos con ejecución en el periodo, cada uno con sus empresas.
        /// </summary>
        public List<CLS_SchedulingDocument_Info> GetSchedulingDocuments(DateTime StartDate, DateTime EndDate)
        {
            List<CLS_SchedulingDocument_Info> documents = SchedulingDocument.GetByExecutionDate(StartDate, EndDate);
            documents.ForEach(x => x.Companies = SchedulingCompanies.GetBySchedulingDocument(x.Id));
            return documents;
        }

        /// <summary>
        /// Documentos de verificación de cancelados (clave CD_CANCELADOS) con ejecución en el periodo, con sus empresas.
        /// </summary>
        public List<CLS_SchedulingDocument_Info> GetSchedulingDocumentsVerificationCancellations(DateTime StartDate, DateTime EndDate)
        {
            return GetSchedulingDocuments(StartDate, EndDate).FindAll(x => x.DocumentKey == CLS_DocumentKeys.CD_CANCELADOS);
        }

        /// <summary>
        /// El documento con sus empresas; null si no existe.
        /// </summary>
        public CLS_SchedulingDocument_Info GetScheduledDocument(int Id)
        {
            CLS_SchedulingDocument_Info document = SchedulingDocument.GetById(Id);
            if (document != null)
                document.Companies = SchedulingCompanies.GetBySchedulingDocument(document.Id);
            return document;
        }

        /// <summary>
        /// Clave de la programación del documento: la que ya tiene (la comparten las ejecuciones de un recurrente) o,
        /// si no tiene, su clave de documento con su Id.
        /// </summary>
        public string GenerateSchedulingKey(CLS_SchedulingDocument_Info Document)
        {
            return string.IsNullOrWhiteSpace(Document.SchedulingKey) ? string.Format("{0}_{1}", Document.DocumentKey, Document.Id) : Document.SchedulingKey;
        }

        /// <summary>
        /// Parte el periodo en meses de calendario: el primero desde StartDate y el último hasta EndDate; cada mes
        /// intermedio del día 1 a las 23:59:59 de su último día.
        /// </summary>
        public List<DateRange> GenerateDateRangeByMonth(DateTime StartDate, DateTime EndDate)
        {
            List<DateRange> ranges = new List<DateRange>();
            DateTime start = StartDate;
            while (start <= EndDate)
            {
                DateTime endOfMonth = new DateTime(start.Year, start.Month, 1).AddMonths(1).AddSeconds(-1);
                ranges.Add(new DateRange(start, endOfMonth < EndDate ? endOfMonth : EndDate));
                start = endOfMonth.AddSeconds(1);
            }
            return ranges;
        }

        /// <summary>
        /// Guarda el documento y cada una de sus empresas.
        /// </summary>
        public void SaveSchedulingDocument(CLS_SchedulingDocument_Info Document)
        {
            SchedulingDocument.Save(Document);
            foreach (CLS_SchedulingCompanies_Info company in Document.Companies ?? new List<CLS_SchedulingCompanies_Info>())
            {
                company.SchedulingDocumentId = Document.Id;
                SchedulingCompanies.Save(company);
            }
        }

        /// <summary>
        /// Aviso de un documento que reprograma a otro: al empezar (Start) o al terminar su descarga, con su resultado.
        /// </summary>
        public bool SendRescheduleNotification(CLS_SchedulingDocument_Info Document, bool Start)
        {
            string subject = string.Format("Reprogramación del documento {0} ({1})", Document.DocumentKey, Document.SchedulingKey);
            string body = Start
                ? string.Format("Inició la descarga reprogramada del documento {0}.", Document.RescheduledDocumentId)
                : string.Format("Terminó la descarga reprogramada del documento {0}: {1} ({2:0.##} %).{3}", Document.RescheduledDocumentId, Document.Result,
                    Document.ProgressPorcentage, string.Concat((Document.Companies ?? new List<CLS_SchedulingCompanies_Info>())
                        .Select(x => string.Format("{0}{1}: {2}", Environment.NewLine, x.Rfc ?? x.CompanyId.ToString(), x.Result))));
            return new CLS_Notifications_BAL().Send(subject, body);
        }

        /// <summary>
        /// Un documento recurrente deja inscrita su siguiente ejecución (RecurrenceDays después, por iniciar, con las
        /// mismas empresas) si su programación aún no tiene una posterior.
        /// </summary>
        public void CheckPreregistrationsExist(CLS_SchedulingDocument_Info Document)
        {
            if (SchedulingDocument.GetBySchedulingKeyAfter(Document.SchedulingKey, Document.ExecutionDate).Any())
                return;

            CLS_SchedulingDocument_Info next = (CLS_SchedulingDocument_Info)Document.Clone();
            next.Id = 0;
            next.ExecutionDate = Document.ExecutionDate.AddDays(Math.Max(1, Document.RecurrenceDays));
            next.Status = next.DownloadStatus = next.VerificationStatus = eStatus.TOSTART;
            next.ProgressPorcentage = 0;
            next.Result = null;
            next.Sent = next.SentToWS = next.Manual = false;
            next.RescheduledDocumentId = 0;
            next.Companies.ForEach(x =>
            {
                x.Id = 0;
                x.Status = x.DownloadStatus = x.VerificationStatus = eStatus.TOSTART;
                x.ProgressPorcentage = 0;
                x.StartDate = x.EndDate = DateTime.MinValue;
                x.Result = null;
            });
            SaveSchedulingDocument(next);
        }
    }
}
