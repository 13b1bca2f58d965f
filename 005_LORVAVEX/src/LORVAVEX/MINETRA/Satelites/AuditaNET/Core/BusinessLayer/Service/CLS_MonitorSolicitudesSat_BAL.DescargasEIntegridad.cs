/*
 * Runs a scheduled document download for each of its companies and keeps the scheduling records in
 * step with the outcome. It also checks pending user requests against SAT requests for each
 * monitored project, and it sweeps the in-memory download, extraction and importation lists by
 * status. DownloadDocuments marks the document and each company INPROGRESS before the work starts.
 * A company whose download throws is caught and recorded as an error row, so the loop goes on to
 * the next company, and the finally block then rolls the company figures up into the document and
 * saves it. CheckIntegrityOfUserRequests calls VerificateUserRequestsAndSatRequestsStatus for each
 * project, then sleeps before clearing _bCheckIntegrity. CheckPendientRequestsBeforeProcess
 * removes from _SolicitudesPendientes any request already being worked on, and it hands finished
 * or failed entries to their handlers.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using SATProcessCore.Global;
using SATProcessCore.BusinessLayer;
using SATProcessCore.BusinessLayer.Interfaces;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.BusinessLayer.Service;
using SATProcessCore.BusinessLayer.DownloadCenter;
using SATProcessCore.BusinessLayer.DownloadCenter.Interfaces;
using SATProcessCore.DataLayer.Permissions;
using SATProcessCore.EntityObjects;
using SATProcessCore.EntityObjects.Enums;
using SATProcessCore.EntityObjects.Enums.DownloadCenter;
using SATProcessCore.EntityObjects.Permissions;
using SATProcessCore.EntityObjects.DownloadCenter;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.Common.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using IOFile = System.IO.File;
using SolicitudStatus = SATProcessCore.EntityObjects.Enums.SolicitudSAT.Status;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    public partial class CLS_MonitorSolicitudesSat_BAL
    {
        #region "Methods"

        /// <summary>
        /// Download Documents Method. 
        /// </summary>
        /// <param name="SchedulingDocument">Document to Download.</param>
        /// <param name="StandardSchedulingDocumentBal">BAL Object for Use Methods.</param>
        private void DownloadDocuments(CLS_SchedulingDocument_Info SchedulingDocument, CLS_StandardSchedulingDocument StandardSchedulingDocumentBal)
        {
            // Notification objects are created only for PUNCTUAL runs. For any other execution
            // type they stay null, so every later use is guarded by a null check and no process
            // result is reported.
            CLS_Notifications_BAL BusinessNotifications = null;
            CLS_StartProcess_Info StartProcess = null;
            CLS_ResultadoProceso_Info ResultadoProceso = null;
            if (SchedulingDocument.ExecutionType == eExecutionType.PUNCTUAL)
            {
                BusinessNotifications = new CLS_Notifications_BAL();
                // StartProcess returns the value that the finally block later passes, together
                // with the process result, to EndProcess.
                StartProcess = BusinessNotifications.StartProcess();
                ResultadoProceso = new CLS_ResultadoProceso_Info("DOWNLOAD_CENTER");
            }
            try
            {
                // The document is marked INPROGRESS and persisted before validation, so a run that
                // fails validation still moves from INPROGRESS to DOWNLOAD_ERROR in the outer
                // catch.
                SchedulingDocument.Status = eStatus.INPROGRESS;
                StandardSchedulingDocumentBal.SchedulingDocument.UpdateStatus(SchedulingDocument.Id, SchedulingDocument.Status);

                #region "Validations"

                // A missing or empty company list throws into the outer catch. That catch records
                // DOWNLOAD_ERROR and the message, and the exception is rethrown once the finally
                // block has run.
                if (SchedulingDocument.Companies == null || SchedulingDocument.Companies.Count() <= 0)
                {
                    throw new Exception("No se seleccionaron las compañías para la descarga de documentos.");
                }

                #endregion

                #region Objects

                // These lookups are shared by all companies. The exception dictionary and the
                // document type lookup are used only when a company's download throws.
                IExceptionsDictionary ExceptionDictionaryBal = new CLS_ExceptionsDictionary_BAL();
                IPermissions PermissionsBal = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance();
                IDocumentType DocumentTypeBal = new CLS_DocumentType_BAL("");

                #endregion

                IDownloadCenterTemplateFields DownloadCenterTemplateFieldsBal = new CLS_DownloadCenterTemplateFields_BAL("");

                // The template fields are read once for the scheduled document and passed
                // unchanged to the download of every company.
                CLS_DownloadCenterTemplateFields_Info DownloadCenterTemplateFields = DownloadCenterTemplateFieldsBal.GetEntityObjectByIdDocumentoProgramado(SchedulingDocument.Id);

                // Collects one error row per company whose download threw. Its count decides the
                // document's final result and status.
                List<CLS_ResultadoProceso_Info.CLS_FieldRelation_Info> FieldsRelations = new List<CLS_ResultadoProceso_Info.CLS_FieldRelation_Info>();

                foreach (CLS_SchedulingCompanies_Info SchedulingDocumentCompany in SchedulingDocument.Companies)
                {
                    // Companies already FINISHED are skipped, so a run over the same document
                    // retries only the unfinished ones. Skipped companies keep their earlier
                    // progress and statuses for the roll-up in the finally block.
                    if (SchedulingDocumentCompany.Status != eStatus.FINISHED)
                    {
                        // If no project is found for the company id, the company is passed over
                        // without a status change or an error row, so it does not add to
                        // ErrorsCount.
                        Project Project = PermissionsBal.GetProjectById(SchedulingDocumentCompany.CompanyId, "");

                        if (Project != null)
                        {
                            try
                            {
                                // The start date and INPROGRESS are persisted before the download,
                                // so the stored company row shows it in progress while the
                                // download runs.
                                SchedulingDocumentCompany.StartDate = Funciones.GetDateTimeNow();
                                SchedulingDocumentCompany.Status = eStatus.INPROGRESS;
                                StandardSchedulingDocumentBal.SchedulingCompanies.UpdateStatusAndStartDate(SchedulingDocumentCompany.Id, SchedulingDocumentCompany.Status, SchedulingDocumentCompany.StartDate);
                                // Each company gets its own downloader, bound to its project's
                                // eBook connection string.
                                IDownloadDocuments DownloadDocumentsTemp = new CLS_DownloadDocuments_BAL(Project.EbookConnectionString);

                                List<DownloadDocumentResult> DownloadDocumentsResult = DownloadDocumentsTemp.DownloadDocuments(SchedulingDocument, SchedulingDocumentCompany, DownloadCenterTemplateFields);

                                // The Status, DownloadStatus and VerificationStatus fields all use
                                // the same rule: FINISHED only when every result succeeded,
                                // otherwise DOWNLOAD_ERROR. An empty result list (nothing to
                                // download) counts as all succeeded.
                                SchedulingDocumentCompany.Status = DownloadDocumentsResult.All(x => x.Result) ? eStatus.FINISHED : eStatus.DOWNLOAD_ERROR;

                                // Integer percentage of successful results, e.g. 3 of 4 succeeded
                                // gives 300 / 4 = 75. An empty result list gives 100.
                                SchedulingDocumentCompany.ProgressPorcentage = DownloadDocumentsResult.Any() ? (DownloadDocumentsResult.Count(x => x.Result) * 100 / DownloadDocumentsResult.Count) : 100;

                                SchedulingDocumentCompany.DownloadStatus = DownloadDocumentsResult.All(x => x.Result) ? eStatus.FINISHED : eStatus.DOWNLOAD_ERROR;
                                SchedulingDocumentCompany.VerificationStatus = DownloadDocumentsResult.All(x => x.Result) ? eStatus.FINISHED : eStatus.DOWNLOAD_ERROR;

                                // Only Status is persisted here. Progress and the download and
                                // verification statuses stay on the object, and the finally block
                                // averages and tests them when it rolls up to the document.
                                StandardSchedulingDocumentBal.SchedulingCompanies.UpdateStatus(SchedulingDocumentCompany.Id, SchedulingDocumentCompany.Status);
                                // Result is Ok even when some results failed. A partial failure
                                // changes the statuses but adds no error row, so it does not raise
                                // ErrorsCount.
                                SchedulingDocumentCompany.Result = "Ok";
                            }
                            catch (Exception exception)
                            {
                                // A company whose download threw is marked DOWNLOAD_ERROR and
                                // persisted. Its progress and its download and verification
                                // statuses keep whatever values they had before this attempt.
                                SchedulingDocumentCompany.Status = eStatus.DOWNLOAD_ERROR;
                                StandardSchedulingDocumentBal.SchedulingCompanies.UpdateStatus(SchedulingDocumentCompany.Id, SchedulingDocumentCompany.Status);
                                CLS_ExceptionsDictionary_Info exceptionInfo = null;
                                // This default description goes into the error row unless the
                                // message matches the session-failure text below.
                                CLS_ExceptionsDictionary_Info exception_Info = new CLS_ExceptionsDictionary_Info()
                                {
                                    Description = "Error no identificado, por favor póngase en contacto con el soporte técnico de Grupo LORVAVEX Tecnología."
                                };

                                // Only an exact, case-sensitive match of the whole message swaps
                                // in the login failure description.
                                if (exception.Message.Equals("RequestOpinion: OpinionCumplimiento: OpinionCumplimiento"))
                                {
                                    exception_Info.Description = "No se logro iniciar la sesión correctamente";
                                }

                                if (exceptionInfo != null)
                                {
                                    exception_Info = ExceptionDictionaryBal.GetEntityObjectByCode(exceptionInfo.Code.Trim());
                                    if (exception_Info == null)
                                    {
                                        exception_Info = exceptionInfo;
                                        ExceptionDictionaryBal.Save(exceptionInfo);
                                    }
                                }

                                SchedulingDocumentCompany.Result = exception_Info.Description;
                                // Each error row holds, in DetData0 to DetData4: the project name,
                                // the document type name when one is found, the description, a
                                // 12-hour timestamp with AM/PM marker, and the raw exception
                                // message.
                                CLS_ResultadoProceso_Info.CLS_FieldRelation_Info FieldRelations = new CLS_ResultadoProceso_Info.CLS_FieldRelation_Info();
                                FieldRelations.DetData0 = Project.Name.Trim();
                                FieldRelations.DetData2 = exception_Info.Description;
                                FieldRelations.DetData3 = Funciones.GetDateTimeNow().ToString("dd-MM-yyyy hh:mm:ss tt");
                                FieldRelations.DetData4 = exception.Message;
                                CLS_DocumentType_Info Doc = DocumentTypeBal.GetEntityObjectByDocumentKey(SchedulingDocument.DocumentKey);
                                if (Doc != null)
                                {
                                    FieldRelations.DetData1 = Doc.Name;
                                }
                                FieldsRelations.Add(FieldRelations);
                            }
                            finally
                            {
                                // The end date is set on the object whether the download worked or
                                // threw, but neither status update above takes it as an argument.
                                SchedulingDocumentCompany.EndDate = Funciones.GetDateTimeNow();
                            }
                        }
                    }
                }

                // Error rows reach the process result only for PUNCTUAL runs. For other runs they
                // serve only to count failures.
                if (ResultadoProceso != null)
                {
                    ResultadoProceso.FieldsRelations = FieldsRelations;
                }

                int ErrorsCount = FieldsRelations == null || FieldsRelations.Count <= 0 ? 0 : FieldsRelations.Count();
                if (ResultadoProceso != null)
                {
                    ResultadoProceso.Caption = "Resumen de los errores de las descargas de documentos.";
                    ResultadoProceso.Description = string.Format("Se encontraron {0} descarga(s) fallida(s).", ErrorsCount);
                    ResultadoProceso.Data0 = ErrorsCount.ToString();
                    // SuccessExecution records that the loop completed, not that every company
                    // succeeded. Only the outer catch sets it to false.
                    ResultadoProceso.SuccessExecution = true;
                }

                // With errors, the result text is the process description when there is one,
                // otherwise the same sentence built directly. For example, two companies that
                // threw give a text naming 2 failed downloads and a DOWNLOAD_ERROR status. With no
                // error rows the result is Ok and the status FINISHED, even if some company's
                // results failed.
                SchedulingDocument.Result = ErrorsCount > 0 ? (ResultadoProceso != null ? ResultadoProceso.Description : string.Format("Se encontraron {0} descarga(s) fallida(s).", ErrorsCount)) : "Ok";
                SchedulingDocument.Status = ErrorsCount > 0 ? eStatus.DOWNLOAD_ERROR : eStatus.FINISHED;
                StandardSchedulingDocumentBal.SchedulingDocument.UpdateStatus(SchedulingDocument.Id, SchedulingDocument.Status);
            }
            catch (Exception exception)
            {
                // Any exception from validation or outside the per-company catch marks the whole
                // document DOWNLOAD_ERROR with the exception message. It is then rethrown to the
                // caller after the finally block.
                SchedulingDocument.Status = eStatus.DOWNLOAD_ERROR;
                StandardSchedulingDocumentBal.SchedulingDocument.UpdateStatus(SchedulingDocument.Id, SchedulingDocument.Status);
                SchedulingDocument.Result = exception.Message;
                if (ResultadoProceso != null)
                {
                    ResultadoProceso.Description = exception.Message;
                    ResultadoProceso.SuccessExecution = false;
                }

                throw;
            }
            finally
            {
                // Runs even when the validation above threw. A null or empty Companies list gives
                // 0 progress and DOWNLOAD_ERROR, so the original exception is kept.
                bool HasCompanies = SchedulingDocument.Companies != null && SchedulingDocument.Companies.Any();
                // The average covers every company, including skipped ones. For example,
                // progresses of 100, 50 and 0 give 50.
                SchedulingDocument.ProgressPorcentage = HasCompanies ? SchedulingDocument.Companies.Average(x => x.ProgressPorcentage) : 0;
                // One company whose download status is not FINISHED is enough to make the document
                // DOWNLOAD_ERROR; verification follows the same rule on the next line.
                SchedulingDocument.DownloadStatus = HasCompanies && SchedulingDocument.Companies.All(x => x.DownloadStatus == eStatus.FINISHED) ? eStatus.FINISHED : eStatus.DOWNLOAD_ERROR;
                SchedulingDocument.VerificationStatus = HasCompanies && SchedulingDocument.Companies.All(x => x.VerificationStatus == eStatus.FINISHED) ? eStatus.FINISHED : eStatus.DOWNLOAD_ERROR;

                // The save comes after the roll-up, so the stored progress and statuses reflect
                // this pass whether the try block completed or threw.
                StandardSchedulingDocumentBal.SaveSchedulingDocument(SchedulingDocument);

                if (BusinessNotifications != null)
                {
                    // Closes the PUNCTUAL process with its result, which carries the error rows,
                    // or carries SuccessExecution false and the message if the run threw.
                    BusinessNotifications.EndProcess(StartProcess, ResultadoProceso);
                }

                // The follow-up steps run only on FINISHED, which needs zero error rows and no
                // exception. After a failed validation the status is DOWNLOAD_ERROR and they are
                // skipped.
                if (SchedulingDocument.Status == eStatus.FINISHED)
                {
                    if (SchedulingDocument.RescheduledDocumentId > 0)
                    {
                        // The document this one was rescheduled from is also given the FINISHED
                        // status.
                        StandardSchedulingDocumentBal.SchedulingDocument.UpdateStatus(SchedulingDocument.RescheduledDocumentId, SchedulingDocument.Status);
                    }

                    if (SchedulingDocument.Manual)
                    {
                        // For manual runs, the marker file named after the scheduling key under
                        // TEMP/TASKEXEC in the application base directory is removed. A failed
                        // delete is ignored, so the finally block still reaches the notification
                        // steps.
                        var SchedulerDateFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMP", "TASKEXEC", SchedulingDocument.SchedulingKey + ".date");
                        if (IOFile.Exists(SchedulerDateFile))
                        {
                            try
                            {
                                IOFile.Delete(SchedulerDateFile);
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                // --------------------------> REPROGRAMACIÓN [CUANDO TERMINE LA DESCARGA ENVÍA NOTIFICACIÓN] <--------------------------
                if (SchedulingDocument.RescheduledDocumentId > 0)
                {
                    // The reschedule notification is sent for any rescheduled document whatever
                    // its final status, unlike the parent status update above, which needs
                    // FINISHED.
                    StandardSchedulingDocumentBal.SendRescheduleNotification(SchedulingDocument, false);
                }

                if (SchedulingDocument.ExecutionType == eExecutionType.RECURRENTE)
                {
                    // Recurrent schedules get a pre-registration check after every run, whether it
                    // succeeded or failed.
                    StandardSchedulingDocumentBal.CheckPreregistrationsExist(SchedulingDocument);
                }
            }
        }

        /// <summary>
        /// Method to compare the current user requests status with the sat requests status to check if any request has changed its status and needs to be updated.
        /// </summary>
        private void CheckIntegrityOfUserRequests()
        {
            try
            {
                // An exception from any project ends the loop for the projects after it and is
                // only logged.
                foreach (ProjectSettings project in CLS_ServiceSettings.ProjectsMonitored.Values)
                {
                    //Verify all user requests of the current project with at least one SAT Request
                    VerificateUserRequestsAndSatRequestsStatus(project, false);
                }
            }
            catch (Exception ex)
            {
                Funciones.Log("CheckIntegrityOfUserRequests: " + ex.Message, "IntegrityTask");
            }
            finally
            {
                //Comparar siempre el estatus de las SolicitudesSAT y SolicitudesUsuario cada cierto tiempo
                Thread.Sleep(TaskConfigurationBAL.GetSleepTime(TaskCode.Integrity));
                _bCheckIntegrity = false;
            }
        }

        /// <summary>
        /// Method to verify the integrity between User Requests and SAT Requests.
        /// </summary>
        private void VerificateUserRequestsAndSatRequestsStatus(ProjectSettings project, bool verifyComplete)
        {
            // Loads only this project's user requests that are not completed. Each one is reloaded
            // by IdInterno inside the lock, so decisions use the stored record rather than the
            // list copy.
            List<CLS_SolicitudUsuario_Info> projectPendentUserRequests = project.CentralSolicitudUsuario_BAL.GetAllUserRequestWithoutCompleted(project.ProjectId);

            foreach (CLS_SolicitudUsuario_Info centralRequest in projectPendentUserRequests)
            {
                // The lock is taken once per request, so other code using _UserRequestsLock can
                // run between requests but not during one request's check and save.
                lock (_UserRequestsLock)
                {
                    // Finds the list entry with the same IdInterno, ignoring case, so that entry
                    // can be marked Completado together with the stored record.
                    CLS_SolicitudUsuario_Info projectRequest = projectPendentUserRequests.Find(x => x.IdInterno.Equals(centralRequest.IdInterno, StringComparison.OrdinalIgnoreCase));
                    CLS_SolicitudUsuario_Info entityObject = project.CentralSolicitudUsuario_BAL.GetEntityObjectByIdInterno(centralRequest.IdInterno);

                    bool synchronized = false;

                    // Stopped or pending requests that are not checks go through the scheduled or
                    // the unscheduled completion path, and the boolean that path returns decides
                    // whether they are synchronized.
                    if ((entityObject.EstatusSolicitud == CLS_SolicitudUsuario_Info.Estatus_Solicitud.Detenido || entityObject.EstatusSolicitud == CLS_SolicitudUsuario_Info.Estatus_Solicitud.Pendiente) && !entityObject.IsACheck)
                    {
                        if (entityObject.IsScheduled)
                        {
                            synchronized = CompleteScheduledUserRequest(entityObject, project, verifyComplete);
                        }
                        else
                        {
                            synchronized = CompleteUserRequest(entityObject, project);
                        }
                    }
                    else
                    {
                        // Any other request counts as synchronized when it has no SAT request rows
                        // and is not already Completado. For example, an in-progress request with
                        // no SAT requests left is closed here.
                        synchronized = !project.Solicitud_BAL.GetRequestsInfoByIDRequest(centralRequest.IdInterno).Any() && entityObject.EstatusSolicitud != CLS_SolicitudUsuario_Info.Estatus_Solicitud.Completado;
                    }

                    if (synchronized)
                    {
                        // The stored record and the list entry are both marked Completado and
                        // Done, but only the stored record is saved.
                        entityObject.EstatusSolicitud = CLS_SolicitudUsuario_Info.Estatus_Solicitud.Completado;
                        entityObject.Status = CLS_SolicitudUsuario_Info.InternalStatus.Done;
                        entityObject.Mensaje = string.Empty;

                        projectRequest.EstatusSolicitud = CLS_SolicitudUsuario_Info.Estatus_Solicitud.Completado;
                        projectRequest.Status = CLS_SolicitudUsuario_Info.InternalStatus.Done;
                        project.CentralSolicitudUsuario_BAL.Save(entityObject);

                        // Historic requests get their extra finishing step only after the save.
                        if (entityObject.IsAHistoric)
                        {
                            FinishHistoricalUserRequests(project, entityObject);
                        }

                        // A scheduled request with a parent id completes its parent through the
                        // reschedule service. A parent id that does not resolve to a record is
                        // skipped.
                        if (entityObject.IsScheduled && !string.IsNullOrWhiteSpace(entityObject.ParentUserRequest))
                        {
                            CLS_SolicitudUsuario_Info originUserRequest = project.CentralSolicitudUsuario_BAL.GetEntityObjectByIdInterno(entityObject.ParentUserRequest);
                            if (originUserRequest != null) project.RescheduleBAL.CompleteParentRequest(originUserRequest);
                        }
                    }
                }
            }

            // A fixed five-second pause follows each project's pass, so with several monitored
            // projects these pauses add up before the configured integrity sleep.
            Thread.Sleep(5000);//5000
        }

        /// <summary>
        /// Method to check if there are pending requests before calling method ProcessUserRequest
        /// </summary>
        private void CheckPendientRequestsBeforeProcess()
        {
            try
            {
                #region "Refresh downloads and extractions list"

                // Requests that the download list reports as Descargando are removed from
                // _SolicitudesPendientes, matched by id and project, so the pending list no longer
                // holds them.
                SolicitudStatus status = SolicitudStatus.Descargando;
                foreach (CLS_SolicitudInfo downloading in _DescargasPendientes.GetAll(false).FindAll(f => f.Status == status))
                {
                    CLS_SolicitudInfo pending = _SolicitudesPendientes.FindByIdAndIdProject(downloading.Id, downloading.ProjectId);
                    if (pending != null) _SolicitudesPendientes.Remove(pending.IdSolicitud);
                }

                status = SolicitudStatus.Descargada;
                // GetAll(false) is called again for each status rather than reused, so each step
                // sees the list as the previous step's handlers left it.
                List<CLS_SolicitudInfo> downloaded = _DescargasPendientes.GetAll(false).FindAll(t => t.Status == status);
                // Downloaded requests go to FinishDownloadedRequest one at a time, in list order.
                if (downloaded.Any()) downloaded.ForEach(FinishDownloadedRequest);

                // Descartada counts as a failure only for downloads. The extraction and
                // importation target lists below leave it out.
                List<SolicitudStatus> targets = new List<SolicitudStatus> { SolicitudStatus.DescargaFallida, SolicitudStatus.ErrorInterno, SolicitudStatus.Detenido, SolicitudStatus.Descartada };
                List<CLS_SolicitudInfo> failedDownloads = _DescargasPendientes.GetAll(false).FindAll(t => targets.Contains(t.Status));
                if (failedDownloads.Any()) failedDownloads.ForEach(DisposeFailedDownload);

                try
                {
                    // Logs each project's list occupancy against the configured parallel limit,
                    // for example 3 items with a limit of 5 gives "3 of 5 requests in the list". A
                    // failure here is swallowed so the list processing continues.
                    foreach (var project in CLS_ServiceSettings.ProjectsMonitored)
                    {
                        int projectId = project.Key;
                        int count = _DescargasPendientes.Count(projectId);
                        int total = ConfigurationInfo.ParallelDownloads;
                        string list = count <= 0 ? $"Empty list (0/{total})" : $"{count} of {total} requests in the list";

                        Funciones.Log($"DownloadList [{projectId}]: {list}", "InternalLists");
                    }
                }
                catch { }

                status = SolicitudStatus.Extrayendo;
                // Extractions follow the same order as downloads: in-progress entries leave the
                // pending list, finished ones are handled, then failed ones are disposed.
                foreach (CLS_SolicitudInfo extracting in _ExtraccionesPendientes.GetAll(false).FindAll(f => f.Status == status))
                {
                    CLS_SolicitudInfo pending = _SolicitudesPendientes.FindByIdAndIdProject(extracting.Id, extracting.ProjectId);
                    if (pending != null) _SolicitudesPendientes.Remove(pending.IdSolicitud);
                }

                status = SolicitudStatus.Extraido;
                List<CLS_SolicitudInfo> extracted = _ExtraccionesPendientes.GetAll(false).FindAll(t => t.Status == status);
                // Extracted requests are handed to CheckRequestZipAsync, one call per request.
                if (extracted.Any()) extracted.ForEach(CheckRequestZipAsync);

                targets = new List<SolicitudStatus> { SolicitudStatus.ExtraccionFallida, SolicitudStatus.ErrorInterno, SolicitudStatus.Detenido };
                List<CLS_SolicitudInfo> failedExtractions = _ExtraccionesPendientes.GetAll(false).FindAll(t => targets.Contains(t.Status));
                if (failedExtractions.Any()) failedExtractions.ForEach(DisposeFailedExtraction);

                try
                {
                    foreach (var project in CLS_ServiceSettings.ProjectsMonitored)
                    {
                        int projectId = project.Key;
                        int count = _ExtraccionesPendientes.Count(projectId);
                        int total = ConfigurationInfo.ParallelExtractions;
                        string list = count <= 0 ? $"Empty list (0/{total})" : $"{count} of {total} requests in the list";

                        Funciones.Log($"ExtractionList [{projectId}]: {list}", "InternalLists");
                    }
                }
                catch { }

                #endregion

                #region "Refresh importations list"

                // Importations repeat the pattern: Importando entries leave the pending list,
                // Importada ones are finished, and failed or stopped ones are disposed.
                status = SolicitudStatus.Importando;
                foreach (CLS_SolicitudInfo importing in _ImportacionesPendientes.GetAll(false).FindAll(f => f.Status == status))
                {
                    CLS_SolicitudInfo pending = _SolicitudesPendientes.FindByIdAndIdProject(importing.Id, importing.ProjectId);
                    if (pending != null) _SolicitudesPendientes.Remove(pending.IdSolicitud);
                }

                status = SolicitudStatus.Importada;
                List<CLS_SolicitudInfo> imported = _ImportacionesPendientes.GetAll(false).FindAll(t => t.Status == status);
                if (imported.Any()) imported.ForEach(FinishImportedRequest);

                targets = new List<SolicitudStatus> { SolicitudStatus.ImportacionFallida, SolicitudStatus.ErrorInterno, SolicitudStatus.Detenido };
                List<CLS_SolicitudInfo> failedImportations = _ImportacionesPendientes.GetAll(false).FindAll(t => targets.Contains(t.Status));
                if (failedImportations.Any()) failedImportations.ForEach(DisposeFailedImportation);

                try
                {
                    foreach (var project in CLS_ServiceSettings.ProjectsMonitored)
                    {
                        int projectId = project.Key;
                        int count = _ImportacionesPendientes.Count(projectId);
                        int total = ConfigurationInfo.ParallelImportations;
                        string list = count <= 0 ? $"Empty list (0/{total})" : $"{count} of {total} requests in the list";

                        Funciones.Log($"ImportationList [{projectId}]: {list}", "InternalLists");
                    }
                }
                catch { }

                #endregion
            }
            catch (Exception ex)
            {
                // An exception in any refresh step stops the remaining steps for this call and is
                // only logged. The occupancy logs have their own catches, so their failures never
                // reach here.
                Funciones.Log("CheckPendientRequestsBeforeProcess: " + ex.Message, "InternalLists");
            }
        }
        #endregion
    }
}
