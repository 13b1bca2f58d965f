/*
 * Refreshes the progress and status of scheduled download documents from the user requests that
 * belong to them. For each monitored project it reads the scheduled requests of the last week and
 * groups them by scheduled document. For each group it counts the requests by their two status
 * fields and derives this project's company entry from those counts, then the whole document's
 * status. It saves the document only when the comparison with a snapshot allows it. Reschedule and
 * verification notices and web-service exports are queued during the scan and sent after every
 * project is done. A pause and a flag reset always run at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.CommonDBs;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Reschedule;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.WS;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.PROCNASA.COMMONLOGIC.GLOBAL;
using static LORVAVEX.PROCNASA.GLOBAL;
using SATProcessCore;
using SATProcessCore.BusinessLayer.DownloadCenter;
using SATProcessCore.BusinessLayer.Service;
using SATProcessCore.BusinessLayer.WebProcesses;
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.EntityObjects.Enums;
using SATProcessCore.EntityObjects.Enums.DownloadCenter;
using SATProcessCore.Global;
using SATProcessCore.PL1.BusinessLayer.WebProcess;
using SATProcessCore.PL1.EntityObjects.PL1;
using Timer = System.Timers.Timer;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    public partial class CLS_MonitorSolicitudesSat_BAL
    {
        #region Consulta Solicitudes Programadas
        /// <summary>
        /// Runs one full pass over all monitored projects. Each project, and each document within
        /// it, has its own try/catch, so a failure is logged and skips only that project or
        /// document. The outer try covers the notification and export steps that run after the
        /// scan. The finally block runs even when an exception escapes.
        /// </summary>
        private void VerifyScheduledUserRequests()
        {
            try
            {
                // Holds (parent document id, company id, flag) tuples for documents that are
                // themselves reschedules and whose requests have all ended. They are grouped by
                // parent id after the scan, so each parent document gets at most one reschedule
                // error notice per pass.
                var reschedulecompaniesErrorNotification = new List<(int ParentDocId, int CompanyId, bool reschedule)>();
                // Same tuple shape, filled for CD_CFDI documents whose verification ended with
                // stopped requests. After the scan it drives at most one incorrect-verification
                // notice per parent document.
                var reschedulecompaniesErrorNotificationValidation = new List<(int ParentDocId, int CompanyId, bool reschedule)>();

                // Ids of documents to export to web services after the scan. The Contains check
                // where ids are added keeps each id only once, even when several projects touch
                // the same document.
                var docIdToExportWebServices = new List<int>();
                // BAL built with empty-string arguments and used only by the steps after the
                // project loop. Inside the loop, each project's own StandardSchedulingDocumentBAL
                // is used instead.
                var standardSchedulingDocumentBAL = new CLS_StandardSchedulingDocument(new CLS_SchedulingDocument_BAL(""), new CLS_SchedulingCompanies_BAL(""), "");
                var now = Funciones.GetDateTimeNow();
                // The window runs from midnight seven days back to the last second of today. For
                // example, a run at 10:30 on day D covers D-7 00:00:00 through D 23:59:59, which
                // is eight calendar days.
                var endDate = now.Date.AddDays(1).AddSeconds(-1);
                var startDate = now.Date.AddDays(-7);
                foreach (var project in CLS_ServiceSettings.ProjectsMonitored.Values)
                {
                    try
                    {
                        // Keeps only scheduled requests that are linked to a document id above
                        // zero and dated inside the window. It then groups them so each scheduled
                        // document is handled once per project, whatever number of requests it
                        // has.
                        var schedulings = project.CentralSolicitudUsuario_BAL.GetAllUserRequest(project.ProjectId, true)
                                                                                       .FindAll(x => x.IsScheduled && x.ScheduledDocumentID > 0 && (x.Fecha >= startDate && x.Fecha <= endDate))
                                                                                       .GroupBy(x => x.ScheduledDocumentID);

                        foreach (var schedulingRequestsGroupedByDocumentId in schedulings)
                        {
                            try
                            {
                                // The document is reloaded by the group key. A document that no
                                // longer loads is skipped.
                                var currentScheduledDocument = project.StandardSchedulingDocumentBAL.GetScheduledDocument(schedulingRequestsGroupedByDocumentId.Key);
                                if (currentScheduledDocument == null)
                                {
                                    continue;
                                }
                                // Snapshot taken before any change. It is passed to
                                // CanSaveTheScheduledDocumentForChanges at the end to decide
                                // whether a save is needed.
                                var oldScheduledDocument = currentScheduledDocument.Clone() as CLS_SchedulingDocument_Info;
                                // Any() is required because All() returns true on an empty list.
                                // Without it, a document with no companies would be treated as
                                // finished and skipped.
                                if (currentScheduledDocument.Companies.Any() &&
                                    currentScheduledDocument.Companies.All(x => x.DownloadStatus == eStatus.FINISHED) &&
                                    currentScheduledDocument.Companies.All(x => x.VerificationStatus == eStatus.FINISHED))
                                {
                                    continue; //IS FINISHED ALL COMPANIES
                                }

                                // Each project updates only the company entry whose CompanyId
                                // equals its own ProjectId. Because currentCompany is an element
                                // of the document's Companies list, its changes are seen by the
                                // document-level counts further down.
                                var currentCompany = currentScheduledDocument.Companies.Find(x => x.CompanyId == project.ProjectId);
                                if (currentCompany == null)
                                {
                                    continue;
                                }

                                if (currentCompany.DownloadStatus == eStatus.FINISHED && currentCompany.VerificationStatus == eStatus.FINISHED)
                                {
                                    continue; //Status  Finished no further process need
                                }

                                // The requests are read again per document and project, and this
                                // read is not limited to the date window. Every count below is
                                // taken over this list, and totalRequest is at least one once the
                                // empty check passes.
                                var userRequests = project.CentralSolicitudUsuario_BAL.GetUserRequestsBySheduledDocument(schedulingRequestsGroupedByDocumentId.Key, project.ProjectId);
                                if (!userRequests.Any())
                                {
                                    continue;
                                }

                                // In metadata mode the document itself is a metadata download.
                                // This changes how the ReadyForDownloadMetadata internal status is
                                // counted: as still downloading in this mode, and as already
                                // verified otherwise.
                                var isMetadataMode = currentScheduledDocument.DocumentKey.Equals("CD_METADATOS", StringComparison.CurrentCultureIgnoreCase);
                                var totalCompanies = currentScheduledDocument.Companies.Count();
                                var totalRequest = userRequests.Count();
                                // Three user-facing states count as pending: waiting, waiting for
                                // free resources, and waiting for metadata.
                                var totalPendings = userRequests.Count(x => x.EstatusSolicitud == CLS_SolicitudUsuario_Info.Estatus_Solicitud.EnEspera || x.EstatusSolicitud == CLS_SolicitudUsuario_Info.Estatus_Solicitud.EnEsperaDeRecursosDisponibles || x.EstatusSolicitud == CLS_SolicitudUsuario_Info.Estatus_Solicitud.EsperandoMetadatos);
                                var totalInProgress = userRequests.Count(x => x.EstatusSolicitud == CLS_SolicitudUsuario_Info.Estatus_Solicitud.Procesando);
                                var totalErrors = userRequests.Count(x => x.EstatusSolicitud == CLS_SolicitudUsuario_Info.Estatus_Solicitud.Detenido);
                                var totalCompleted = userRequests.Count(x => x.EstatusSolicitud == CLS_SolicitudUsuario_Info.Estatus_Solicitud.Completado);
                                var totalRescheduled = userRequests.Count(x => x.EstatusSolicitud == CLS_SolicitudUsuario_Info.Estatus_Solicitud.Reagendada);

                                // These counts use the internal Status field rather than
                                // EstatusSolicitud. Only the internal counts feed the download and
                                // verification statuses derived further down.
                                var totalInternalStatusUnknown = userRequests.Count(x => x.Status == CLS_SolicitudUsuario_Info.InternalStatus.Unknown);
                                var totalDownloadCFDIsFirsts = userRequests.Count(x => x.Status == CLS_SolicitudUsuario_Info.InternalStatus.DownloadInvoicesFirst);
                                var totalReadyForDownloadMetdata = userRequests.Count(x => x.Status == CLS_SolicitudUsuario_Info.InternalStatus.ReadyForDownloadMetadata);
                                var totalReadyForProcess = userRequests.Count(x => x.Status == CLS_SolicitudUsuario_Info.InternalStatus.ReadyForProcess);
                                var totalInternalError = userRequests.Count(x => x.Status == CLS_SolicitudUsuario_Info.InternalStatus.InternalError);
                                var totalInternalDone = userRequests.Count(x => x.Status == CLS_SolicitudUsuario_Info.InternalStatus.Done);

                                // The blocks that follow run in sequence, and each one can
                                // overwrite the company's Status and Information set by an earlier
                                // one. For example, when all requests are completed, the completed
                                // block wins over any earlier assignment.
                                if (totalPendings == totalRequest)
                                {
                                    currentCompany.Status = eStatus.INPROGRESS;
                                    currentCompany.Information = "Esperando.";

                                    currentScheduledDocument.Status = eStatus.INPROGRESS;
                                    currentScheduledDocument.Information = "Esperando.";
                                }

                                if (totalInProgress > 0)
                                {
                                    currentCompany.Status = eStatus.INPROGRESS;
                                    // StartDate is set only once, the first time a request is seen
                                    // in progress. Later passes keep the original start time.
                                    if (currentCompany.StartDate == DateTime.MinValue)
                                    {
                                        currentCompany.StartDate = Funciones.GetDateTimeNow();
                                    }
                                    currentCompany.Information = $"{totalInProgress} de {totalRequest} descarga(s) en proceso.";

                                    currentScheduledDocument.Status = eStatus.INPROGRESS;
                                    currentScheduledDocument.Information = "Descarga(s) en proceso.";
                                }

                                var isDocumentInProgressByMetadata = false;
                                // Error handling runs only when nothing is still processing.
                                // Stopped requests therefore do not mark the company as failed
                                // while other requests are still running.
                                if (totalErrors > 0 && totalInProgress == 0)
                                {
                                    var errorDescription = "Algunos comprobantes no pudieron descargarse.";
                                    var generalError = string.Empty;
                                    var totalCatchedErrors = 0;
                                    var totalCatchedMetadataErrors = 0;
                                    var totalCatchedCFDIErrors = 0;

                                    // Matches messages such as "No se pudieron descargar 3
                                    // CFDI(s)" or "… Metadato(s)". The match ignores case, but the
                                    // later Contains check on "Metadato(s)" is case-sensitive.
                                    var rxFailedDownloadFormat = @"No se pudieron descargar \d+ (Metadato\(s\)|CFDI\(s\))";
                                    var currentErrorDescription = generalError;
                                    // In metadata mode no message is classified, so
                                    // totalCatchedErrors stays 0 and the generic messages are used
                                    // below.
                                    if (!isMetadataMode)
                                    {
                                        foreach (var item in userRequests.FindAll(x => x.EstatusSolicitud == CLS_SolicitudUsuario_Info.Estatus_Solicitud.Detenido))
                                        {

                                            // Only stopped requests whose message fits the
                                            // failed-download pattern are counted. Other stopped
                                            // requests add to totalErrors but not to the caught
                                            // counts.
                                            if (!string.IsNullOrWhiteSpace(item.Mensaje) && Regex.IsMatch(item.Mensaje, rxFailedDownloadFormat, RegexOptions.IgnoreCase))
                                            {
                                                if (item.Mensaje.Contains("Metadato(s)"))
                                                {
                                                    totalCatchedMetadataErrors++;
                                                }
                                                else
                                                {
                                                    totalCatchedCFDIErrors++;
                                                }

                                                totalCatchedErrors++;
                                                // With one caught message, its own text is shown to
                                                // the user. From the second one on, the generic
                                                // errorDescription text is used instead. That value
                                                // is captured here, before errorDescription may be
                                                // changed by the metadata check below.
                                                currentErrorDescription = totalCatchedErrors == 1 ? item.Mensaje : errorDescription;
                                            }
                                        }

                                        // When metadata failures outnumber CFDI failures, the
                                        // document text says that the metadata check failed. On a
                                        // tie, the generic text stays.
                                        if (totalCatchedMetadataErrors > 0 && totalCatchedMetadataErrors > totalCatchedCFDIErrors)
                                        {
                                            errorDescription = "No se pudo comprobar la descarga mediante metadatos.";
                                        }

                                        // True only when every stopped request carries a metadata
                                        // failure message and every request is either completed or
                                        // stopped. Example: 4 requests, 2 completed and 2 stopped
                                        // with "No se pudieron descargar 3 Metadato(s)" gives
                                        // true. The company then stays INPROGRESS, and its
                                        // progress counts all 4 as done.
                                        isDocumentInProgressByMetadata = (totalCatchedMetadataErrors == totalCatchedErrors && totalCatchedErrors == totalErrors && (totalErrors + totalCompleted) == totalRequest);
                                    }


                                    // The caught message is used only when at least one message
                                    // was classified and the chosen text is not blank. Otherwise
                                    // both texts fall back to generic wording.
                                    var existsAGenericErrorMessage = totalCatchedErrors > 0 && !string.IsNullOrWhiteSpace(currentErrorDescription);

                                    var userMessage = existsAGenericErrorMessage ? currentErrorDescription : "Se presentaron uno o varios errores durante la descarga del periodo solicitado.";
                                    var documentInformation = existsAGenericErrorMessage ? errorDescription : $"Una o varias descargas en {currentScheduledDocument.Companies.Count(x => x.Status == eStatus.DOWNLOAD_ERROR)} empresa(s) no terminaron correctamente.";

                                    // A document whose only failures are metadata checks is not
                                    // reported as a download error.
                                    currentCompany.Status = isDocumentInProgressByMetadata ? eStatus.INPROGRESS : eStatus.DOWNLOAD_ERROR;
                                    currentCompany.Information = userMessage;

                                    currentScheduledDocument.Information = documentInformation;

                                    // A document that is itself a reschedule
                                    // (RescheduledDocumentId > 0) is queued for the reschedule
                                    // error notice only once every request has ended, either
                                    // completed or stopped.
                                    if (currentScheduledDocument.RescheduledDocumentId > 0 && (totalCompleted + totalErrors) == totalRequest) //REINTENTAR DOCUMENTO PROGRAMADO
                                    {
                                        reschedulecompaniesErrorNotification.Add((currentScheduledDocument.Id, currentCompany.CompanyId, true));
                                    }
                                    // The check reads the document status as loaded or as already
                                    // set in this pass. The Contains test stops the same id from
                                    // being queued twice when several projects report errors on
                                    // one document.
                                    if (currentScheduledDocument.Status == eStatus.DOWNLOAD_ERROR && !currentScheduledDocument.SentToWS && !docIdToExportWebServices.Contains(currentScheduledDocument.Id))
                                    {
                                        docIdToExportWebServices.Add(currentScheduledDocument.Id);
                                    }
                                }

                                /**
                                 * Si se reagendaron todos los registros por el estatus de 'No descargado' significa que todos
                                 * sus registros no pudieron empezar a descargarse. Por PP se reagendo y se hace esto para actualizar
                                 * los datos y se vea reflejado en el centro de descargas.
                                 */
                                if (totalRescheduled > 0 && totalInProgress == 0 && totalErrors == 0) //TOTAL PROCESS ERROR BUT RESCHEDULED
                                {
                                    // Runs only when no request is processing or stopped. Any
                                    // other state among the requests still lets this branch set
                                    // RESCHEDULE, and the completed-all block below can replace
                                    // it.
                                    currentCompany.Status = eStatus.RESCHEDULE;
                                    currentCompany.Information = $"Se reagendaron {totalRescheduled} de {totalRequest} descarga(s).";

                                    // The document text counts companies whose Status is
                                    // RESCHEDULE, and that count includes this company, since it
                                    // was just set.
                                    currentScheduledDocument.Information = $"Se han reagendado una o varias descargas en {currentScheduledDocument.Companies.Count(x => x.Status == eStatus.RESCHEDULE)} empresa(s).";

                                    // Requests are rescheduled only while the document is not
                                    // marked Sent. All requests must also be either rescheduled or
                                    // completed.
                                    if (!currentScheduledDocument.Sent)
                                    {
                                        var rescheduledDocument = project.StandardSchedulingDocumentBAL.GetRescheduledDocument(currentScheduledDocument.Id);
                                        // The rescheduled document must exist and must not yet
                                        // contain this company. This keeps a second pass from
                                        // rescheduling the same requests again once the company
                                        // has been added there.
                                        if (totalRescheduled + totalCompleted == totalRequest && rescheduledDocument != null && rescheduledDocument.Companies?.Find(x => x.CompanyId == currentCompany.CompanyId) == null)
                                        {
                                            foreach (var rescheduleRequest in userRequests.FindAll(x => x.EstatusSolicitud == CLS_SolicitudUsuario_Info.Estatus_Solicitud.Reagendada))
                                            {
                                                project.RescheduleBAL.RescheduleUserRequest(rescheduleRequest, false);
                                            }
                                        }
                                    }

                                }

                                //DOCUMENT COMPLETED BEFORE AND AFTER STORED
                                if (totalCompleted == totalRequest)
                                {
                                    // EndDate is stamped only the first time the company reaches
                                    // FINISHED, so later passes keep the first finish time.
                                    currentCompany.Status = eStatus.FINISHED;
                                    if (currentCompany.EndDate == DateTime.MinValue)
                                    {
                                        currentCompany.EndDate = Funciones.GetDateTimeNow();
                                    }
                                    currentCompany.Information = $"{totalCompleted} de {totalRequest} descarga(s) completada(s) correctamente.";

                                    currentScheduledDocument.Information = $"Se han completado la(s) descarga(s) en {currentScheduledDocument.Companies.Count(x => x.Status == eStatus.FINISHED)} empresa(s).";

                                    // When this document is a reschedule, the company entry for
                                    // this project in the document it points to is also marked
                                    // finished in all three status fields. That way both documents
                                    // show the download as done.
                                    if (currentScheduledDocument.RescheduledDocumentId > 0) //DOWNLOAD COMPLETED
                                    {
                                        var rescheduledDocument = project.StandardSchedulingDocumentBAL.GetScheduledDocument(currentScheduledDocument.RescheduledDocumentId);
                                        if (rescheduledDocument != null)
                                        {
                                            var companyFromScheduledDocument = rescheduledDocument.Companies.Find(x => x.CompanyId == project.ProjectId);
                                            if (companyFromScheduledDocument != null)
                                            {
                                                companyFromScheduledDocument.Status = eStatus.FINISHED;
                                                companyFromScheduledDocument.DownloadStatus = eStatus.FINISHED;
                                                companyFromScheduledDocument.VerificationStatus = eStatus.FINISHED;
                                                if (companyFromScheduledDocument.EndDate == DateTime.MinValue)
                                                {
                                                    companyFromScheduledDocument.EndDate = Funciones.GetDateTimeNow();
                                                }
                                            }

                                            // All other companies are removed from the loaded copy
                                            // before saving, so the save writes only this
                                            // project's company entry.
                                            rescheduledDocument.Companies.RemoveAll(x => x.CompanyId != project.ProjectId);
                                            project.StandardSchedulingDocumentBAL.SaveSchedulingDocument(rescheduledDocument);
                                        }
                                    }
                                }

                                // Compares the count of companies against the count of FINISHED
                                // ones. Since a company was found earlier, the list is not empty
                                // here, so this needs at least one finished company.
                                if (currentScheduledDocument.Companies.Count == currentScheduledDocument.Companies.Count(x => x.Status == eStatus.FINISHED))
                                {
                                    currentScheduledDocument.Status = eStatus.FINISHED;
                                    currentScheduledDocument.Information = "Descarga completada correctamente.";
                                    currentScheduledDocument.DownloadStatus = eStatus.FINISHED;
                                    currentScheduledDocument.VerificationStatus = eStatus.FINISHED;
                                    // Once every company is finished, every company's download and
                                    // verification statuses are also forced to FINISHED, matching
                                    // the document.
                                    foreach (var company in currentScheduledDocument.Companies)
                                    {
                                        company.DownloadStatus = eStatus.FINISHED;
                                        company.VerificationStatus = eStatus.FINISHED;
                                    }

                                    if (currentScheduledDocument.RescheduledDocumentId > 0)
                                    {
                                        var rescheduledDocument = project.StandardSchedulingDocumentBAL.GetScheduledDocument(currentScheduledDocument.RescheduledDocumentId);
                                        if (rescheduledDocument != null)
                                        {
                                            // The referenced document is marked finished only when
                                            // all of its companies have Status FINISHED. The
                                            // notice below depends on that result, or on the
                                            // document already being finished.
                                            if (rescheduledDocument.Companies.All(x => x.Status == eStatus.FINISHED))
                                            {
                                                rescheduledDocument.Status = eStatus.FINISHED;
                                                rescheduledDocument.DownloadStatus = eStatus.FINISHED;
                                                rescheduledDocument.VerificationStatus = eStatus.FINISHED;
                                            }

                                            if (rescheduledDocument.Status == eStatus.FINISHED)
                                            {
                                                try
                                                {
                                                    // Any exception from the notice is swallowed, so the
                                                    // save of the referenced document that follows still
                                                    // happens.
                                                    project.StandardSchedulingDocumentBAL.SendRescheduleCorrectNotification(currentScheduledDocument);
                                                }
                                                catch (Exception)
                                                {

                                                }
                                            }

                                            // As in the completed branch, only this project's
                                            // company entry is kept before saving the referenced
                                            // document.
                                            rescheduledDocument.Companies.RemoveAll(x => x.CompanyId != project.ProjectId);
                                            project.StandardSchedulingDocumentBAL.SaveSchedulingDocument(rescheduledDocument);
                                        }
                                    }
                                }

                                // Collects one percentage for each request. The order is: the
                                // stored download percentage when it is positive, then 0 for "NA"
                                // or no text, then the first "n%" number found in the text of
                                // GlobalPercentage, or 0 when the text has none.
                                var totalCompaniesPercentage = new List<double>();
                                foreach (var item in userRequests)
                                {
                                    // A stored percentage is used only when the request also
                                    // reports more than zero receipts. A positive percentage with
                                    // zero receipts falls through to the text checks.
                                    if (item.TotalComprobantes > 0 && item.PorcentajeDescarga > 0)
                                    {
                                        totalCompaniesPercentage.Add(item.PorcentajeDescarga);
                                    }
                                    else if ((item.GlobalPercentage ?? "NA").Equals("NA", StringComparison.OrdinalIgnoreCase))
                                    {
                                        totalCompaniesPercentage.Add(0);
                                    }
                                    else
                                    {

                                        // Example: "Avance 45.5 %" matches "45.5 %". Removing the
                                        // sign and trimming leaves "45.5", which converts to 45.5.
                                        // Text with no number followed by a percent sign adds 0.
                                        var percentageMatch = Regex.Match(item.GlobalPercentage, @"\d+[\.]*[\d+]*\s*\%");
                                        var percentageProcess = percentageMatch.Success ? Convert.ToDouble(percentageMatch.Value.Replace("%", "").Trim()) : 0;
                                        totalCompaniesPercentage.Add(percentageProcess);
                                    }
                                }

                                // This is the ceiling of half the number of percentages. For
                                // example, 5 values give 3 and 4 values give 2.
                                var totalSendedPercentageRequest = totalCompaniesPercentage.Count % 2 == 0 ? totalCompaniesPercentage.Count / 2 : (totalCompaniesPercentage.Count / 2) + 1;
                                // The average of the percentages is used only when at least half
                                // of them, rounded up, are above zero. Example: the values 40, 0,
                                // 60 need 2 positives, they have 2, so the progress is 33.33.
                                if (totalCompaniesPercentage.Any() && totalCompaniesPercentage.Count(x => x > 0) >= totalSendedPercentageRequest)
                                {
                                    currentCompany.ProgressPorcentage = totalCompaniesPercentage.Average();
                                }
                                else
                                {
                                    // Otherwise progress comes from finished requests, rounded to
                                    // two decimals. Stopped requests count as finished when only
                                    // metadata checks failed. Example: 3 of 4 completed gives 75.
                                    // The next line caps the result at 100 and turns NaN into 0.
                                    var calc = Math.Round((isDocumentInProgressByMetadata ? totalCompleted + totalErrors : totalCompleted) * 100d / totalRequest, 2);
                                    calc = calc > 100 ? 100 : double.IsNaN(calc) ? 0 : calc;
                                    currentCompany.ProgressPorcentage = calc;
                                }


                                eStatus downloadStatus = eStatus.UNKNOWN;
                                var RequestWithUnknowStatusOrPending = totalInternalStatusUnknown;
                                // In metadata mode, ReadyForDownloadMetadata still counts as
                                // downloading. Otherwise it counts toward RequestVerified, because
                                // the download is over and only verification remains.
                                var RequestReadyForDownload = (isMetadataMode ? totalReadyForDownloadMetdata : 0) + totalDownloadCFDIsFirsts + totalReadyForProcess;
                                // When only metadata checks failed, internal errors are not
                                // download errors. They are added to RequestVerified instead.
                                var RequestDownloadedWithError = isDocumentInProgressByMetadata ? 0 : totalInternalError;
                                var RequestVerified = (isMetadataMode ? 0 : totalReadyForDownloadMetdata) + totalInternalDone + (isDocumentInProgressByMetadata ? totalInternalError : 0);

                                // First match wins, and the order sets priority: all unknown, then
                                // ready with no errors or reschedules, then any error, then any
                                // reschedule, then all verified. If none match, the status stays
                                // UNKNOWN.
                                if (RequestWithUnknowStatusOrPending == totalRequest)
                                {
                                    downloadStatus = eStatus.TOSTART;
                                }
                                else if ((RequestReadyForDownload > 0 || RequestReadyForDownload == totalRequest) && RequestDownloadedWithError == 0 && totalRescheduled == 0)
                                {
                                    downloadStatus = eStatus.INPROGRESS;
                                }
                                else if (RequestDownloadedWithError > 0)
                                {
                                    downloadStatus = eStatus.DOWNLOAD_ERROR;
                                }
                                else if (totalRescheduled > 0 && RequestDownloadedWithError == 0)
                                {
                                    downloadStatus = eStatus.RESCHEDULE;
                                }
                                else if (RequestVerified == totalRequest)
                                {
                                    downloadStatus = eStatus.FINISHED;
                                }

                                // Example outside metadata mode: 4 requests, 2 Done and 2
                                // ReadyForDownloadMetadata. RequestVerified is 4, so the download
                                // status is FINISHED. Here ready is 2 with no errors, so the
                                // verification status is INPROGRESS.
                                eStatus verificationStatus = eStatus.UNKNOWN;

                                var RequestVerifieWithUnknowStatusOrPending = totalInternalStatusUnknown;
                                var RequestVerifiedReadyForDownload = totalReadyForDownloadMetdata + totalReadyForProcess;
                                var RequestVerifiedDone = totalInternalDone;
                                var RequestVerifiedError = totalInternalError;

                                // The INPROGRESS and FINISHED verification branches both require
                                // the download status to be FINISHED. Verification is therefore
                                // never reported as running or done before the download is.
                                if (RequestVerifieWithUnknowStatusOrPending == totalRequest)
                                {
                                    verificationStatus = eStatus.TOSTART;
                                }
                                else if ((RequestVerifiedReadyForDownload > 0 || RequestVerifiedReadyForDownload == totalRequest) && RequestVerifiedError == 0 && totalRescheduled == 0 && (downloadStatus == eStatus.FINISHED))
                                {
                                    verificationStatus = eStatus.INPROGRESS;
                                }
                                else if (RequestVerifiedError > 0)
                                {
                                    verificationStatus = eStatus.DOWNLOAD_ERROR;
                                }
                                else if (totalRescheduled > 0 && RequestVerifiedError == 0)
                                {
                                    verificationStatus = eStatus.RESCHEDULE;
                                }
                                else if (RequestVerifiedDone == totalRequest && downloadStatus == eStatus.FINISHED)
                                {
                                    verificationStatus = eStatus.FINISHED;
                                }


                                //PROOF TO CALCULATE STATUS OF WHOLE DOCUMENT

                                currentCompany.DownloadStatus = downloadStatus;
                                // Both statuses are written to this project's company before the
                                // document counts below. The counts therefore include the values
                                // just computed.
                                currentCompany.VerificationStatus = verificationStatus;
                                // Outside metadata mode, a running verification replaces the
                                // company text set by the earlier blocks.
                                if (!isMetadataMode && currentCompany.VerificationStatus == eStatus.INPROGRESS)
                                {
                                    currentCompany.Information = "Verificando descargas mediante metadatos";
                                }
                                eStatus downloadScheduledDocumentStatus = eStatus.UNKNOWN;

                                // These counts cover every company in the document. The other
                                // companies keep the values they were loaded with, and only this
                                // project's company holds the new ones.
                                var totalFromCompanyUnknowOrPendingStatus = currentScheduledDocument.Companies.Count(x => x.DownloadStatus == eStatus.TOSTART);
                                var totalFromCompanyDownloading = currentScheduledDocument.Companies.Count(x => x.DownloadStatus == eStatus.INPROGRESS);
                                var totalFromCompanyDownloaded = currentScheduledDocument.Companies.Count(x => x.DownloadStatus == eStatus.FINISHED);
                                var totalFromCompanyDownloadedError = currentScheduledDocument.Companies.Count(x => x.DownloadStatus == eStatus.DOWNLOAD_ERROR);
                                var totalFromCompanyReschedule = currentScheduledDocument.Companies.Count(x => x.DownloadStatus == eStatus.RESCHEDULE);

                                // RESCHEDULE wins over error and progress when any company is
                                // rescheduled and none is downloading. It also wins when every
                                // company is rescheduled, or is rescheduled or finished.
                                if ((totalFromCompanyReschedule > 0 && totalFromCompanyDownloading == 0) || (totalFromCompanyReschedule > 0 && (totalFromCompanyDownloaded + totalFromCompanyReschedule == totalCompanies || totalFromCompanyReschedule == totalCompanies)))
                                {
                                    downloadScheduledDocumentStatus = eStatus.RESCHEDULE;
                                }
                                else if (totalFromCompanyDownloadedError > 0)
                                {
                                    downloadScheduledDocumentStatus = eStatus.DOWNLOAD_ERROR;
                                }
                                else if (totalFromCompanyDownloading > 0 && totalFromCompanyDownloadedError == 0)
                                {
                                    downloadScheduledDocumentStatus = eStatus.INPROGRESS;
                                }
                                else if (totalFromCompanyDownloaded == totalCompanies)
                                {
                                    downloadScheduledDocumentStatus = eStatus.FINISHED;
                                }
                                else if (totalFromCompanyUnknowOrPendingStatus == totalCompanies)
                                {
                                    downloadScheduledDocumentStatus = eStatus.TOSTART;
                                }



                                eStatus verificationScheduledDocumentStatus = eStatus.UNKNOWN;

                                // Same priority as the download chain, applied to the companies'
                                // verification statuses.
                                var totalFromCompanyUnknowOrPendingStatusValidation = currentScheduledDocument.Companies.Count(x => x.VerificationStatus == eStatus.TOSTART);
                                var totalFromCompanyDownloadingValidation = currentScheduledDocument.Companies.Count(x => x.VerificationStatus == eStatus.INPROGRESS);
                                var totalFromCompanyDownloadedValidation = currentScheduledDocument.Companies.Count(x => x.VerificationStatus == eStatus.FINISHED);
                                var totalFromCompanyDownloadedErrorValidation = currentScheduledDocument.Companies.Count(x => x.VerificationStatus == eStatus.DOWNLOAD_ERROR);
                                var totalFromCompanyRescheduleValidation = currentScheduledDocument.Companies.Count(x => x.VerificationStatus == eStatus.RESCHEDULE);
                                if ((totalFromCompanyRescheduleValidation > 0 && totalFromCompanyDownloadingValidation == 0) || (totalFromCompanyRescheduleValidation > 0 && (totalFromCompanyRescheduleValidation + totalFromCompanyDownloadedValidation == totalCompanies || totalFromCompanyRescheduleValidation == totalCompanies)))
                                {
                                    verificationScheduledDocumentStatus = eStatus.RESCHEDULE;
                                }
                                else if (totalFromCompanyDownloadedErrorValidation > 0)
                                {
                                    verificationScheduledDocumentStatus = eStatus.DOWNLOAD_ERROR;
                                }
                                else if (totalFromCompanyDownloadingValidation > 0 && totalFromCompanyDownloadedErrorValidation == 0)
                                {
                                    verificationScheduledDocumentStatus = eStatus.INPROGRESS;
                                }
                                else if (totalFromCompanyDownloadedValidation == totalCompanies)
                                {
                                    verificationScheduledDocumentStatus = eStatus.FINISHED;
                                }
                                else if (totalFromCompanyUnknowOrPendingStatusValidation == totalCompanies)
                                {
                                    verificationScheduledDocumentStatus = eStatus.TOSTART;
                                }


                                // Document progress is the plain average of the company
                                // percentages, including companies not updated in this pass.
                                currentScheduledDocument.ProgressPorcentage = currentScheduledDocument.Companies.Average(x => x.ProgressPorcentage);

                                currentScheduledDocument.DownloadStatus = downloadScheduledDocumentStatus;
                                currentScheduledDocument.VerificationStatus = verificationScheduledDocumentStatus;

                                if (!isMetadataMode)
                                {
                                    // Outside metadata mode, a verification running in any company
                                    // sets this company's text. This holds even when this
                                    // company's own verification is not running.
                                    if (currentScheduledDocument.Companies.Any(x => x.VerificationStatus == eStatus.INPROGRESS))
                                    {
                                        currentCompany.Information = "Verificando descargas mediante metadatos";
                                    }
                                }


                                eStatus status = eStatus.UNKNOWN;

                                // TOSTART and INPROGRESS are counted together as unfinished when
                                // deciding the overall status.
                                var totalFromCompanyUnknowOrPedingStatus = currentScheduledDocument.Companies.Count(x => (x.Status == eStatus.TOSTART || x.Status == eStatus.INPROGRESS));
                                var totalFromCompanyDownloadedStatus = currentScheduledDocument.Companies.Count(x => x.Status == eStatus.FINISHED);
                                var totalFromCompanyDownloadedErrorStatus = currentScheduledDocument.Companies.Count(x => x.Status == eStatus.DOWNLOAD_ERROR);
                                var totalFromCompanyRescheduleStatus = currentScheduledDocument.Companies.Count(x => x.Status == eStatus.RESCHEDULE);
                                // A document counts as finished when every company has finished
                                // downloading or every company reports 100 percent. This holds
                                // even if the Status values say otherwise.
                                var allDocsIsFinished = currentScheduledDocument.Companies.All(x => x.DownloadStatus == eStatus.FINISHED) || currentScheduledDocument.Companies.All(x => x.ProgressPorcentage == 100);

                                // Priority: any unfinished company with no errors or reschedules
                                // gives INPROGRESS. Errors with nothing unfinished give
                                // DOWNLOAD_ERROR. Reschedules alone give RESCHEDULE. Otherwise all
                                // finished gives FINISHED, and if none match the status stays
                                // UNKNOWN.
                                if (totalFromCompanyUnknowOrPedingStatus > 0 && totalFromCompanyDownloadedErrorStatus == 0 && totalFromCompanyRescheduleStatus == 0)
                                {
                                    status = eStatus.INPROGRESS;
                                }
                                else if (totalFromCompanyDownloadedErrorStatus > 0 && totalFromCompanyUnknowOrPedingStatus == 0)
                                {
                                    status = eStatus.DOWNLOAD_ERROR;
                                }
                                else if (totalFromCompanyRescheduleStatus > 0 && totalFromCompanyUnknowOrPedingStatus == 0 && totalFromCompanyDownloadedErrorStatus == 0)
                                {
                                    status = eStatus.RESCHEDULE;
                                }
                                else if (totalFromCompanyDownloadedStatus == totalCompanies || allDocsIsFinished)
                                {
                                    status = eStatus.FINISHED;
                                }

                                currentScheduledDocument.Status = status;
                                // Only CD_CFDI documents are queued for the incorrect-verification
                                // notice. They must have stopped requests, and every request must
                                // have reached Done or InternalError.
                                if ((currentScheduledDocument.DocumentKey.Equals("CD_CFDI", StringComparison.CurrentCultureIgnoreCase)) && totalErrors > 0 && (RequestVerifiedDone + RequestVerifiedError == totalRequest))
                                {
                                    reschedulecompaniesErrorNotificationValidation.Add((currentScheduledDocument.Id, currentCompany.CompanyId, true));
                                }

                                // Saves only when the check against the snapshot allows it. Before
                                // saving, the companies list is cut down to entries whose Changed
                                // flag is set, so the save receives those companies alone.
                                if (CanSaveTheScheduledDocumentForChanges(oldScheduledDocument, currentScheduledDocument, project.ProjectId))
                                {
                                    currentScheduledDocument.Companies = currentScheduledDocument.Companies.FindAll(x => x.Changed);
                                    project.StandardSchedulingDocumentBAL.SaveSchedulingDocument(currentScheduledDocument);
                                    /****
                                     * SEND CANCEL EMAIL
                                     */
                                    try
                                    {
                                        // The cancel notice needs the document finished in Status
                                        // and DownloadStatus, not yet Sent, and web notifications
                                        // switched on. The call blocks on the returned task, and
                                        // any exception is ignored.
                                        var isDownloadedFinished = currentScheduledDocument.Status == eStatus.FINISHED && currentScheduledDocument.DownloadStatus == eStatus.FINISHED && currentScheduledDocument.DownloadStatus == eStatus.FINISHED;
                                        var webNotificationBAL = new CLS_WebNotifications_BAL();
                                        if (isDownloadedFinished && !currentScheduledDocument.Sent && webNotificationBAL.ActiveNotifications())
                                        {
                                            webNotificationBAL.SendCancelledNotification(currentScheduledDocument.Id).Wait();
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }

                                }
                            }
                            catch (Exception ex)
                            {
                                // Logs the failure and moves on to the next document group of the
                                // same project.
                                Funciones.Log($"VerifyScheduledUserRequests (Foreach per document): {ex.Message}", nameof(VerifyScheduledUserRequests));
                            }

                        }

                    }
                    catch (Exception ex)
                    {
                        // Logs the failure with the project id and moves on to the next project.
                        Funciones.Log($"VerifyScheduledUserRequests [{project.ProjectId} - Proyecto]: {ex.Message}", nameof(VerifyScheduledUserRequests));
                    }

                }

                if (reschedulecompaniesErrorNotification.Any())
                {
                    // Grouping by parent id sends at most one notice per document, however many
                    // companies queued it. A parent that no longer loads, or is already Sent, gets
                    // no notice.
                    foreach (var item in reschedulecompaniesErrorNotification.GroupBy(x => x.ParentDocId))
                    {
                        try
                        {
                            var parentDoc = standardSchedulingDocumentBAL.GetScheduledDocument(item.Key);
                            if (parentDoc == null) continue;


                            if (item.Any(x => x.reschedule) && !parentDoc.Sent)
                            {
                                standardSchedulingDocumentBAL.SendRescheduleErrorNotification(parentDoc);
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }

                if (reschedulecompaniesErrorNotificationValidation.Any())
                {
                    // Same grouping as above, for the incorrect-verification notice.
                    foreach (var item in reschedulecompaniesErrorNotificationValidation.GroupBy(x => x.ParentDocId))
                    {
                        try
                        {
                            var parentDoc = standardSchedulingDocumentBAL.GetScheduledDocument(item.Key);
                            if (parentDoc == null) continue;


                            if (item.Any(x => x.reschedule) && !parentDoc.Sent)
                            {
                                standardSchedulingDocumentBAL.SendNotificationOfIncorrectDocumentVerification(parentDoc);
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }


                if (docIdToExportWebServices.Any())
                {
                    var docTemplates = new CLS_DownloadCenterTemplateFields_BAL("");
                    foreach (var currentScheduledDocumentId in docIdToExportWebServices)
                    {
                        try
                        {
                            // The document is reloaded so that a document already marked SentToWS
                            // is not exported again. Documents with no template record are also
                            // skipped.
                            var currentScheduledDocument = standardSchedulingDocumentBAL.GetScheduledDocument(currentScheduledDocumentId);
                            if (currentScheduledDocument == null || currentScheduledDocument.SentToWS)
                            {
                                continue;
                            }
                            var docTemplateInfo = docTemplates.GetEntityObjectByIdDocumentoProgramado(currentScheduledDocumentId);
                            if (docTemplateInfo == null)
                            {
                                continue;
                            }
                            // Each export has its own try/catch, so one failed document does not
                            // stop the rest.
                            standardSchedulingDocumentBAL.SaveWSScheduledDocumentAsync(currentScheduledDocument, docTemplateInfo);

                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches anything outside the per-project and per-document blocks and logs it
                // with the central project code.
                Funciones.Log($"VerifyScheduledUserRequests [{CONFIG.ProjectCode} - Central]: {ex.Message}", nameof(VerifyScheduledUserRequests));
            }
            finally
            {
                // Blocks the calling thread for the pause configured for
                // TaskCode.ScheduledDocumentStatus. Only after this pause is the field
                // _bCheckRequestsByScheduledDocument set back to false, on both success and
                // failure.
                System.Threading.Thread.Sleep(TaskConfigurationBAL.GetSleepTime(TaskCode.ScheduledDocumentStatus));
                _bCheckRequestsByScheduledDocument = false;
            }

        }



        #endregion
    }
}
