/*
 * Runs the cancelled-verification pass of the request monitor. One method loads recent scheduled
 * documents and starts a background run for each TOSTART document due today. It then revisits
 * documents still marked INPROGRESS from before the service started, and either fails them or
 * resets them for a retry. The other method runs one document: it starts a long-running task per
 * unfinished company, each calling CLS_VerificarCancelados_BAL, and then folds the company results
 * into the document and sends a notification unless one is already marked sent. The document and
 * company objects are shared in memory by these tasks and saved through one
 * CLS_StandardSchedulingDocument, and all background work is started with MonitoringTokenSource's
 * token.
 */
using Newtonsoft.Json;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.MINETRA.SAT.Descarga.DLL;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service;
using SATProcessCore.BusinessLayer;
using SATProcessCore.BusinessLayer.Configuration.Service;
using SATProcessCore.BusinessLayer.DownloadCenter;
using SATProcessCore.BusinessLayer.DownloadCenter.Interfaces;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.BusinessLayer.SATProcess;
using SATProcessCore.BusinessLayer.WebProcesses;
using SATProcessCore.DataLayer;
using SATProcessCore.DataLayer.Permissions;
using SATProcessCore.DataLayer.SATProcess;
using SATProcessCore.EntityObjects;
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.EntityObjects.Enums;
using SATProcessCore.EntityObjects.Enums.DownloadCenter;
using SATProcessCore.EntityObjects.Permissions;
using SATProcessCore.Global;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    public partial class CLS_MonitorSolicitudesSat_BAL
    {
        /// <summary>
        /// Works in two stages over documents loaded for a window from seven days before the start
        /// of the current date up to its flat end. Every exit, including the early returns, passes
        /// through the finally block.
        /// </summary>
        private void ExecuteVerificationCancellationsTask()
        {
            try
            {
                var StandardSchedulingDocumentBal = new CLS_StandardSchedulingDocument(new CLS_SchedulingDocument_BAL(),
                    new CLS_SchedulingCompanies_BAL(), "");
                var CurrentDate = Funciones.GetDateTimeNow();
                var endDate = Funciones.GetFlatEndDate(CurrentDate);
                var startDate = Funciones.GetFlatStartDate(CurrentDate).AddDays(-7);
                var ProgrammedTasks = StandardSchedulingDocumentBal.GetSchedulingDocumentsVerificationCancellations(startDate, endDate);

                // Only TOSTART documents whose ExecutionDate falls on endDate's calendar date,
                // from its midnight up to endDate, are run here. TOSTART documents from earlier
                // days in the window are neither run here nor seen by the second stage.
                var VerificationCancellationPendingTask = ProgrammedTasks?.FindAll(x => x.Status == eStatus.TOSTART &&
                                                                                        x.ExecutionDate >= endDate.Date &&
                                                                                        x.ExecutionDate <= endDate)?.ToList();

                // Dropping every TOSTART entry leaves ProgrammedTasks with documents in other
                // states only, so the in-progress stage below never sees the documents just
                // launched.
                ProgrammedTasks?.RemoveAll(x => x.Status == eStatus.TOSTART);

                if (VerificationCancellationPendingTask != null && VerificationCancellationPendingTask.Any()) {
                    // OrderBy on a bool sorts false first, so documents whose ExecutionType is not
                    // UNICA are launched before UNICA ones. OrderBy is stable, so the loaded order
                    // is kept within each group.
                    foreach (CLS_SchedulingDocument_Info iSchedulingDocument in VerificationCancellationPendingTask.OrderBy(x => x.ExecutionType == eExecutionType.UNICA).ToList())
                    {
                        try
                        {
                            // A document due later today stays TOSTART and is picked up by a later
                            // pass once its ExecutionDate has passed.
                            if (Funciones.GetDateTimeNow() > iSchedulingDocument.ExecutionDate)
                            {                                
                                iSchedulingDocument.SchedulingKey = StandardSchedulingDocumentBal.GenerateSchedulingKey(iSchedulingDocument);
                                // The run is not awaited, so this loop moves on while downloads
                                // proceed. The key generated just above is used in that run's log
                                // names.
                                Task.Factory.StartNew(() => DownloadVerificationCancellations(iSchedulingDocument, StandardSchedulingDocumentBal), MonitoringTokenSource.Token);
                            }
                        }
                        catch (Exception e)
                        {
                            Funciones.Log("ExecuteVerificationCancellationsTask-1: " + e.Message, "VerificationCancellationsTask");
                        }
                    }
                }

                // With nothing left after the TOSTART removal, the in-progress stage is skipped.
                // The finally block still sleeps and clears the flag.
                if (ProgrammedTasks == null || !ProgrammedTasks.Any())
                {
                    return;
                }

                // The pause comes before the in-progress stage, but that stage still uses the
                // statuses loaded at the start rather than re-reading them.
                System.Threading.Thread.Sleep(TiempoEspera);
                try
                {
                    var ServiceStartDate = CLS_ServiceSettings.ServiceStartDate;
                    // Only INPROGRESS documents whose ExecutionDate is not later than the service
                    // start are handled, that is, ones marked running before this service instance
                    // began.
                    var SchedulingDocumentsInProgress =
                        ProgrammedTasks?.FindAll(x =>
                                x.Status == eStatus.INPROGRESS && x.ExecutionDate <= ServiceStartDate)
                            ?.ToList();
                    if (SchedulingDocumentsInProgress == null || !SchedulingDocumentsInProgress.Any())
                    {
                        return;
                    }

                    IDownloadCenterTemplateFields downloadCenterTemplateFieldsBal = new CLS_DownloadCenterTemplateFields_BAL();
                    var LogBal = new LogVerificationCancelledBAL();
                    var notification = new CLS_Notification_BAL();

                    foreach (CLS_SchedulingDocument_Info document in SchedulingDocumentsInProgress)
                    {
                        var DownloadCenterTemplateFieldsInfo =
                            downloadCenterTemplateFieldsBal.GetEntityObjectByIdDocumentoProgramado(document.Id);
                        if (DownloadCenterTemplateFieldsInfo == null)
                        {
                            continue;
                        }

                        // One hour is budgeted per month range of the document's period. If
                        // GenerateDateRangeByMonth returns three ranges, the estimate is now plus
                        // three hours. If that falls after the end of the service-start day, the
                        // document is failed with a retry message instead of being restarted.
                        var dateRanges = StandardSchedulingDocumentBal?.GenerateDateRangeByMonth(DownloadCenterTemplateFieldsInfo.FechaInicial, DownloadCenterTemplateFieldsInfo.FechaFinal);
                        var estimatedDateTimeToFinish = Funciones.GetDateTimeNow().AddHours(dateRanges.Count);
                        var date = Funciones.GetFlatEndDate(ServiceStartDate);
                        if (estimatedDateTimeToFinish > date)
                        {
                            document.Status = document.DownloadStatus = document.VerificationStatus = eStatus.DOWNLOAD_ERROR;
                            document.Information = "Se intentó la verificación de cancelados pero no se pudo completar, se reintentará en la siguiente ejecución.";

                            foreach (var company in document.Companies)
                            {
                                company.Status = company.VerificationStatus = company.DownloadStatus =
                                eStatus.DOWNLOAD_ERROR;
                                company.Information = "Se intentó la verificación de cancelados pero no se pudo completar, se reintentará en la siguiente ejecución.";
                            }

                            // The failed state is saved before the notification task starts. That
                            // task reads document.Sent and may flag it as sent.
                            StandardSchedulingDocumentBal?.SaveSchedulingDocument(document);
                            Task.Factory.StartNew(() =>
                            {
                                try
                                {
                                    // A document already marked sent is not notified again.
                                    if (document.Sent)
                                    {
                                        return;
                                    }

                                    CLS_WebNotifications_BAL WabNotificationsBal = new CLS_WebNotifications_BAL();
                                    var bSendMessage = false;
                                    // Web notifications take precedence when active, and .Result
                                    // blocks this background thread until the send ends. Otherwise
                                    // CLS_Notification_BAL sends the cancellation notice.
                                    if (WabNotificationsBal.ActiveNotifications())
                                    {
                                        bSendMessage = WabNotificationsBal.SendCancelledNotification(document.Id).Result;
                                    }
                                    else
                                    {
                                        bSendMessage = notification.SendNotificationCancellation(document);
                                    }

                                    if (bSendMessage)
                                    {
                                        // Sent is stored only when the chosen channel reports
                                        // success, so after a failed send the document can be
                                        // notified again the next time it reaches a notification
                                        // point.
                                        StandardSchedulingDocumentBal.SchedulingDocument.UpdateSentField(document, true);
                                    }
                                }
                                catch (Exception e)
                                {
                                    Funciones.Log("SendCanceledNotification: " + e.Message, "VerifyCanceledVerificationsInProgress");
                                }
                            }, MonitoringTokenSource.Token);
                            continue;
                        }

                        // Each tuple holds the company's last log time, its Rfc, and whether that
                        // log is within 45 minutes of now.
                        var result = new List<(DateTime, string, bool)>();
                        foreach (var company in document.Companies)
                        {
                            var now = Funciones.GetDateTimeNow();
                            var lastDateTimeOfLog = LogBal.GetLastDateTimeOfLog(document.Id, company.Rfc);
                            var timeDiff = now - lastDateTimeOfLog;
                            // Math.Abs means a log time up to 45 minutes in the future also counts
                            // as recent.
                            var isLastLogSoon = Math.Abs(timeDiff.TotalMinutes) < 45;
                            result.Add((lastDateTimeOfLog,company.Rfc,isLastLogSoon));
                        }

                        var companiesCount = document.Companies.Count;
                        // This is the integer ceiling of half the company count: 5 companies give
                        // 2 + 1 = 3, and 4 give 2 + 0 = 2.
                        var calculatedValue = companiesCount / 2 + (companiesCount % 2 == 0 ? 0 : 1);

                        // The count is of companies whose last log is recent, taken from the third
                        // tuple item.
                        var totalCompaniesWithLastLogThan45MinOld = result.Count(x => x.Item3);
                        // When at least half the companies, rounded up, logged within 45 minutes,
                        // the run is treated as still alive and left alone. With no companies both
                        // sides are 0, so such a document is always skipped.
                        if (totalCompaniesWithLastLogThan45MinOld >= calculatedValue)
                        {
                            continue;
                        }
                        // Otherwise the document goes back to TOSTART with ExecutionDate set to
                        // now. That matches today's window and is already due, which is the shape
                        // the first stage selects on a later pass.
                        document.Status = document.DownloadStatus = document.VerificationStatus = eStatus.TOSTART;
                        document.Information = string.Empty;
                        document.ExecutionDate = Funciones.GetDateTimeNow();

                        foreach (var company in document.Companies)
                        {
                            company.Status  = company.VerificationStatus = company.DownloadStatus = eStatus.TOSTART;
                            company.Information = string.Empty;
                            try
                            {
                                // Each company's old log entries are removed and two notices are
                                // added. A failure here is logged and does not stop the reset of
                                // other companies or the save below.
                                LogBal.DeleteLogBySchedulingDocumentIdAndRfc(document.Id, company.Rfc);
                                LogBal.PushLog(document.Id, company.Rfc, CLS_SolicitudUsuario_Info.Tipo_Comprobante.Emitidos_Recibidos, "Se detectaron intermitencias en el SAT", true, "", eLogType.Information, eLogLevel.UserAndSupport);
                                LogBal.PushLog(document.Id, company.Rfc, CLS_SolicitudUsuario_Info.Tipo_Comprobante.Emitidos_Recibidos, "Reintentando verificación de cancelados", true, "", eLogType.Information, eLogLevel.UserAndSupport);
                            }
                            catch (Exception e)
                            {
                                Funciones.Log("PurgeAndSaveLog: " + e.Message, "VerifyCanceledVerificationsInProgress");
                            }
                        }

                        StandardSchedulingDocumentBal?.SaveSchedulingDocument(document);

                    }
                }
                catch (Exception e)
                {
                    // The catch sits outside the foreach, so one failing document ends this stage
                    // for all the documents after it.
                    Funciones.Log("VerifyCanceledVerificationsInProgress: " + e.Message, "VerifyCanceledVerificationsInProgress");
                }

            }
            catch (Exception e)
            {
                Funciones.Log("ExecuteVerificationCancellationsTask-2: " + e.Message, "VerificationCancellationsTask");
            }
            finally
            {
                // The flag is cleared only after the configured sleep, so it stays set through the
                // pause on every exit path.
                System.Threading.Thread.Sleep(TaskConfigurationBAL.GetSleepTime(TaskCode.CanceledVerification));
                _bCheckingCancelados = false;
            }
        }

        /// <summary>
        /// Marks the document INPROGRESS, starts one long-running task per company that is not
        /// FINISHED, and returns without waiting. Aggregation and notification happen in a
        /// continuation over all company tasks.
        /// </summary>
        private void DownloadVerificationCancellations(CLS_SchedulingDocument_Info SchedulingDocument, CLS_StandardSchedulingDocument StandardSchedulingDocumentBal)
        {
            try
            {
                var LogBAL = new LogVerificationCancelledBAL();

                SchedulingDocument.Status = SchedulingDocument.DownloadStatus = SchedulingDocument.VerificationStatus = eStatus.INPROGRESS;
                // Status is persisted for download and verification but not for preregistration.
                StandardSchedulingDocumentBal.SchedulingDocument.UpdateStatus(SchedulingDocument.Id, SchedulingDocument.Status, updateStatusDownload: true, updateStatusVerification: true, updateStatusPregistration: false);

                // If this throws, the catch block below overwrites the INPROGRESS status just set.
                // It saves the document as DOWNLOAD_ERROR with this message in Result.
                if (SchedulingDocument.Companies == null || SchedulingDocument.Companies.Count() <= 0)
                {
                    throw new Exception("No se seleccionaron las compañías para la descarga de documentos.");
                }

                IPermissions permissions = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance();
                IDownloadCenterTemplateFields downloadCenterTemplateFieldsBal = new CLS_DownloadCenterTemplateFields_BAL();
                var DownloadCenterTemplateFieldsInfo = downloadCenterTemplateFieldsBal.GetEntityObjectByIdDocumentoProgramado(SchedulingDocument.Id);
                if (DownloadCenterTemplateFieldsInfo == null)
                {
                    // Without a period the document is handed to
                    // HandleDownloadCenterTemplateFieldsError and saved, and no company task is
                    // started.
                    StandardSchedulingDocumentBal.SchedulingDocument.HandleDownloadCenterTemplateFieldsError(SchedulingDocument, "No se encontró el periodo a descargar");
                    StandardSchedulingDocumentBal.SaveSchedulingDocument(SchedulingDocument);
                    return;
                }

                if (DownloadCenterTemplateFieldsInfo.TipoComprobante == null)
                {
                    // A null TipoComprobante is replaced so the Enum.Parse calls in the company
                    // tasks have a value to parse. A value Enum.Parse cannot map throws inside the
                    // task and fails that company.
                    DownloadCenterTemplateFieldsInfo.TipoComprobante = "2";
                }

                var tasks = new List<Task>();

                foreach (CLS_SchedulingCompanies_Info iCompany in SchedulingDocument.Companies)
                {
                    // Companies already FINISHED are not rerun. They still count as completed, and
                    // keep their earlier progress, in the aggregate below.
                    if (iCompany.Status == eStatus.FINISHED)
                    {
                        continue;
                    }

                    // If the token is cancelled before this task starts, it never runs and the
                    // company keeps the status it had.
                    var task = Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            var projectInfo = permissions.GetProjectById(iCompany.CompanyId);
                            if (projectInfo == null)
                            {
                                // FINISHED companies were skipped above, so a company whose
                                // project is not found keeps a non-FINISHED status and makes the
                                // document end as DOWNLOAD_ERROR.
                                return;
                            }

                            iCompany.StartDate = Funciones.GetDateTimeNow();
                            iCompany.Status = iCompany.DownloadStatus = iCompany.VerificationStatus = eStatus.INPROGRESS;
                            StandardSchedulingDocumentBal.SchedulingCompanies.UpdateStatusAndStartDate(iCompany.Id, iCompany.Status, iCompany.StartDate);
                            LogBAL.PushLog(SchedulingDocument.Id, iCompany.Rfc, 
                                (CLS_SolicitudUsuario_Info.Tipo_Comprobante)Enum.Parse(typeof(CLS_SolicitudUsuario_Info.Tipo_Comprobante), DownloadCenterTemplateFieldsInfo.TipoComprobante), 
                                "Iniciando verificaciones de cancelados", true, "", eLogType.Warning, eLogLevel.User);

                            // Each company gets its own CLS_VerificarCancelados_BAL built from its
                            // project's id and connection string. The shared document, company and
                            // period objects are passed in.
                            var result = new CLS_VerificarCancelados_BAL(projectInfo.Id, projectInfo.EbookConnectionString).ProcessVerificationsCanceled(projectInfo, StandardSchedulingDocumentBal, SchedulingDocument, iCompany, DownloadCenterTemplateFieldsInfo);
                            // ProcessVerificationsCanceled returns (successful verifications,
                            // planned verifications).
                            var verifiedCancellationVerifications = result.Item1;
                            var totalCancellationVerifications = result.Item2;

                            // The company is FINISHED only when the two counts returned by
                            // ProcessVerificationsCanceled are equal, and then its progress is 100,
                            // also when nothing was planned. Otherwise it is DOWNLOAD_ERROR and its
                            // EndDate is kept.
                            var bOK = totalCancellationVerifications == verifiedCancellationVerifications;
                            iCompany.Status = iCompany.DownloadStatus = iCompany.VerificationStatus = bOK ? eStatus.FINISHED : eStatus.DOWNLOAD_ERROR;
                            iCompany.EndDate = bOK ? Funciones.GetDateTimeNow() : iCompany.EndDate;
                            iCompany.Result = bOK ? "Completado correctamente" : $"Se completó correctamente {verifiedCancellationVerifications} de las {totalCancellationVerifications} verificaciones de cancelados.";
                            // For example, 3 of 4 verifications gives 3 / 4 * 100 = 75.
                            iCompany.ProgressPorcentage = bOK ? 100f : (float)verifiedCancellationVerifications / (float)totalCancellationVerifications * 100f;
                            // Only the status goes through UpdateStatus here. The EndDate, Result
                            // and progress set above stay on the shared company object that the
                            // continuation reads.
                            StandardSchedulingDocumentBal.SchedulingCompanies.UpdateStatus(iCompany.Id, iCompany.Status);
                            LogBAL.PushLog(SchedulingDocument.Id, iCompany.Rfc, 
                                (CLS_SolicitudUsuario_Info.Tipo_Comprobante)Enum.Parse(typeof(CLS_SolicitudUsuario_Info.Tipo_Comprobante), DownloadCenterTemplateFieldsInfo.TipoComprobante), 
                                "Finalizando verificaciones de cancelados", true, "", eLogType.Information, eLogLevel.User);
                        }
                        catch (Exception ex)
                        {
                            // A failure anywhere in the company run, including project lookup or
                            // log writes, marks only this company DOWNLOAD_ERROR. Its progress is
                            // left as it was.
                            iCompany.Status = iCompany.DownloadStatus = iCompany.VerificationStatus = eStatus.DOWNLOAD_ERROR;
                            StandardSchedulingDocumentBal.SchedulingCompanies.UpdateStatus(iCompany.Id, iCompany.Status);
                            Funciones.Log("DownloadVerificationCancellations-1: " + ex.Message, $"ScheduledDocument-{SchedulingDocument.Id}-{SchedulingDocument.SchedulingKey}");
                        }
                    }, MonitoringTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);

                    tasks.Add(task);
                }


                // The continuation runs once every company task has ended. The tasks catch their
                // own exceptions, so the aggregate is built from the statuses they left behind. A
                // failure in the continuation or in its notification task is logged.
                Task.WhenAll(tasks).ContinueWith(Task =>
                {
                    // FINISHED companies are counted, including those skipped at the start because
                    // they had already finished.
                    var totalCompleted = SchedulingDocument.Companies.Count(x => x.Status == eStatus.FINISHED);
                    // For example, 3 companies with 2 FINISHED give DOWNLOAD_ERROR and the
                    // information "2 de 3 terminados correctamente.".
                    SchedulingDocument.Status = SchedulingDocument.DownloadStatus = SchedulingDocument.VerificationStatus = SchedulingDocument.Companies.Count == totalCompleted ? eStatus.FINISHED :
                        eStatus.DOWNLOAD_ERROR;
                    SchedulingDocument.Information = SchedulingDocument.Companies.Count == totalCompleted ? "Documento completado correctamente." :
                        $"{totalCompleted} de {SchedulingDocument.Companies.Count} terminados correctamente.";
                    // Progress is the plain mean of the company percentages: 100, 75 and 50 give
                    // 75.
                    SchedulingDocument.ProgressPorcentage = (float)SchedulingDocument.Companies.Average(x => x.ProgressPorcentage);
                    StandardSchedulingDocumentBal.SchedulingDocument.UpdateStatus(SchedulingDocument.Id, SchedulingDocument.Status);
                    StandardSchedulingDocumentBal.SaveSchedulingDocument(SchedulingDocument);

                    // Only RECURRENTE documents get the preregistration check.
                    if (SchedulingDocument.ExecutionType == eExecutionType.RECURRENTE)
                    {
                        StandardSchedulingDocumentBal.CheckPreregistrationsExist(SchedulingDocument);
                    }

                    // This repeats the Sent check and web-first choice of the in-progress stage,
                    // but its non-web path is TaskNotificationCancellation.
                    Task.Factory.StartNew(() =>
                    {
                        if (SchedulingDocument.Sent)
                        {
                            return;
                        }

                        CLS_WebNotifications_BAL WabNotificationsBal = new CLS_WebNotifications_BAL();
                        var bSendMessage = false;

                        if (WabNotificationsBal.ActiveNotifications())
                        {
                            bSendMessage = WabNotificationsBal.SendCancelledNotification(SchedulingDocument.Id).Result;
                        }
                        else
                        {
                            bSendMessage = TaskNotificationCancellation(SchedulingDocument);
                        }

                        if (bSendMessage)
                        {
                            StandardSchedulingDocumentBal.SchedulingDocument.UpdateSentField(SchedulingDocument, true);
                        }

                    }, MonitoringTokenSource.Token).ContinueWith(t => Funciones.Log("SendCanceledNotification: " + t.Exception.GetBaseException().Message,
                        $"ScheduledDocument-{SchedulingDocument.Id}-{SchedulingDocument.SchedulingKey}"), TaskContinuationOptions.OnlyOnFaulted);
                }).ContinueWith(t => Funciones.Log("DownloadVerificationCancellations-2: " + t.Exception.GetBaseException().Message,
                    $"ScheduledDocument-{SchedulingDocument.Id}-{SchedulingDocument.SchedulingKey}"), TaskContinuationOptions.OnlyOnFaulted);

            }
            catch (Exception e)
            {
                // The status is persisted first. Result and the other two statuses are then set,
                // and the whole document is saved.
                SchedulingDocument.Status = eStatus.DOWNLOAD_ERROR;
                StandardSchedulingDocumentBal.SchedulingDocument.UpdateStatus(SchedulingDocument.Id, SchedulingDocument.Status);
                SchedulingDocument.Result = e.Message;
                SchedulingDocument.DownloadStatus = SchedulingDocument.VerificationStatus = eStatus.DOWNLOAD_ERROR;
                StandardSchedulingDocumentBal.SaveSchedulingDocument(SchedulingDocument);
            }
        }
    }
}
