using LORVAVEX.MINETRA.CoreFoundation.Common.BusinessLayer;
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
