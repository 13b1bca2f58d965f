/*
 * Decides whether a scheduled user request for SAT invoices has finished by comparing daily
 * squaring records with downloaded invoice counts over the request's date range. With verification
 * on, it only reads: every SAT request under the user request must be Finalizado and the daily
 * totals must match. Without verification, it walks the CFDI sub-requests left stopped, split,
 * expired or failed and marks each one whose numbers match as Finalizado. It then closes a
 * sub-request's parent once all of that parent's children are finished. SaveLog sends log entries
 * to the monitored project's scheduled-document log.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.ConstantsObjects.DownloadCenter;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using SATProcessCore.BusinessLayer.Implementation.DownloadCenter;
using SATProcessCore.BusinessLayer.SATProcess;
using SATProcessCore.BusinessLayer.Service;
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.EntityObjects.Enums;
using SATProcessCore.EntityObjects.Enums.DownloadCenter;
using SATProcessCore.EntityObjects.SATProcess;
using SATProcessCore.EntityObjects.SATWSProcess;
using SATProcessCore.Global;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using static Procnasa.Cryptography.Enums.Enums;
using InvoiceType = SATProcessCore.EntityObjects.Enums.SolicitudSAT.InvoiceType;
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    /// <summary>   Code behind for Monitor Sat Requests */
    public partial class CLS_MonitorSolicitudesSat_BAL
    {
        /// <summary>   Checks the request status to complete it
        /// It don't verify variables Site, Downloadtype, Download Limit, total download and invoice type
        /// It is asumed that those variables have been verified. This method only updates that 
        /// status and parent status */
        /// </summary>
        /// <param name="userRequest">      Request to check </param>
        /// <param name="project">          Project </param>
        /// <param name="verifyComplete">   true to verify complete </param>
        /// <returns>   True if it succeeds, false if it fails. </returns>
        private bool CompleteScheduledUserRequest(CLS_SolicitudUsuario_Info userRequest, ProjectSettings project, bool verifyComplete)
        {
            // One squaring reader on the project's ebook connection serves both branches.
            var squaringBAL = new CLS_CuadresDiariosBAL(project.EbookConnectionString);
            if (verifyComplete)
            {
                // A daily squaring record with this Estatus and a missing-invoice type equal to
                // the request's type blocks completion.
                const int DOWNLOAD_COMPLETE = 0;

                var allRequests = project.Solicitud_BAL.GetAllSATRequestsByIDRequest(userRequest.IdInterno);
                // Any() keeps an empty list from passing, since 0 == 0 would otherwise count as
                // all finished.
                var allFinished = allRequests.Any() && allRequests.Count == allRequests.Count(x =>
                        x.EstatusAuditaNET == SolicitudSAT.Status.Finalizado);
                var squaringDailies = squaringBAL.GetDailySquaringsByDates(userRequest.FechaInicial, userRequest.FechaFinal);
                // The daily query takes 0 for issued (Emitidos) invoices and 1 for any other type.
                var invoiceType = userRequest.TipoComprobante == InvoiceType.Emitidos ? 0 : 1;
                var downloadedInvoices = project.DailyBAL.GetEntityObjectByRankType(userRequest.FechaInicial, userRequest.FechaFinal, invoiceType);

                int daysInBetween;

                // With no squaring rows or no downloaded rows there is nothing to reconcile, so
                // the request is not complete.
                if (!squaringDailies.Any() || !downloadedInvoices.Any())
                {
                    return false;
                }

                // The day count includes both ends: from the 1st to the 3rd gives the 4th minus
                // the 1st, which is 3 days, so there must be exactly one squaring row and one
                // download row per day.
                daysInBetween = ((userRequest.FechaFinal.Date.AddDays(1) - userRequest.FechaInicial.Date).Days);

                var allClear = false;

                if (userRequest.TipoComprobante == InvoiceType.Emitidos)
                {
                    // The ternary binds looser than &&, so the whole left side is the condition.
                    // The request is clear only if all of these hold: one row per day, no blocking
                    // missing-issued row, zero total metadata-vs-CFDI difference, and metadata
                    // total equal to the downloaded total. The final test then needs the CFDI
                    // total to equal the downloaded total as well. For example, metadata 10,
                    // downloaded 10 and CFDI 9 gives false.
                    allClear = squaringDailies.Count == daysInBetween && !squaringDailies.Any(x => x.TipoComprobantesFaltantes == eMissingInvoiceType.Emitidos && x.Estatus == DOWNLOAD_COMPLETE)
                                && (squaringDailies.Sum(x => x.DiferenciaEmitidasMetaVsCFDI) == 0 &&
                                downloadedInvoices.Count == daysInBetween &&
                                squaringDailies.Sum(x => x.EmitidasMeta) == downloadedInvoices.Sum(x => x.Cantidad)) ?
                                squaringDailies.Sum(x => x.EmitidasCFDI) == downloadedInvoices.Sum(x => x.Cantidad) : false;
                }
                else
                {
                    // Same rule as the issued branch, applied to the received (Recibidas) columns
                    // and the Recibidos missing type.
                    allClear = squaringDailies.Count == daysInBetween && !squaringDailies.Any(x => x.TipoComprobantesFaltantes == eMissingInvoiceType.Recibidos && x.Estatus == DOWNLOAD_COMPLETE)
                                && (squaringDailies.Sum(x => x.DiferenciaRecibidasMetaVsCFDI) == 0 &&
                                downloadedInvoices.Count == daysInBetween &&
                                squaringDailies.Sum(x => x.RecibidasMeta) == downloadedInvoices.Sum(x => x.Cantidad)) ?
                                squaringDailies.Sum(x => x.RecibidasCFDI) == downloadedInvoices.Sum(x => x.Cantidad) : false;

                }

                // This branch writes nothing; it only reports whether the sub-requests have
                // finished and the totals match.
                return (allFinished && allClear);
            }
            else
            {
                // Only CFDI-type requests are considered; ToUpper makes the match ignore case.
                var allMetaDataRequests = project.Solicitud_BAL.GetRequestsInfoByIDRequest(userRequest.IdInterno).FindAll(x => x.TipoSolicitud.ToUpper() == "CFDI");
                // The candidates are requests halted in one of these stopped, split, expired or
                // failed states. Requests already Finalizado are not in this list.
                var allMetaDataCompleteRequests = allMetaDataRequests.FindAll(x => x.EstatusAuditaNET == SolicitudSAT.Status.Detenido
                || x.EstatusAuditaNET == SolicitudSAT.Status.Dividida
                || x.EstatusAuditaNET == SolicitudSAT.Status.Expirada
                || x.EstatusAuditaNET == SolicitudSAT.Status.DescargaFallida
                || x.EstatusAuditaNET == SolicitudSAT.Status.ExtraccionFallida
                || x.EstatusAuditaNET == SolicitudSAT.Status.ImportacionFallida
                || x.EstatusAuditaNET == SolicitudSAT.Status.ErrorInterno);

                foreach (var metaData in allMetaDataCompleteRequests)
                {
                    var squaringDailies = squaringBAL.GetDailySquaringsByDates(metaData.FechaInicial, metaData.FechaFinal);
                    var invoiceType = metaData.InvoiceType == InvoiceType.Emitidos ? 0 : 1;
                    var downloadedInvoices = project.DailyBAL.GetEntityObjectByRankType(metaData.FechaInicial, metaData.FechaFinal, invoiceType);

                    // A candidate with no data for its range is skipped and keeps its current
                    // status.
                    if (!squaringDailies.Any() || !downloadedInvoices.Any())
                    {
                        continue;
                    }

                    const int DOWNLOAD_COMPLETE = 0;

                    int daysInBetween;
                    // Inclusive day count, the same as in the verification branch.
                    daysInBetween = ((metaData.FechaFinal.Date.AddDays(1) - metaData.FechaInicial.Date).Days);

                    var allClear = false;

                    if (metaData.InvoiceType == InvoiceType.Emitidos)
                    {
                        allClear = squaringDailies.Count == daysInBetween && !squaringDailies.Any(x => x.TipoComprobantesFaltantes == eMissingInvoiceType.Emitidos && x.Estatus == DOWNLOAD_COMPLETE)
                                    && (squaringDailies.Sum(x => x.DiferenciaEmitidasMetaVsCFDI) == 0 &&
                                    downloadedInvoices.Count == daysInBetween &&
                                    squaringDailies.Sum(x => x.EmitidasMeta) == downloadedInvoices.Sum(x => x.Cantidad)) ?
                                    squaringDailies.Sum(x => x.EmitidasCFDI) == downloadedInvoices.Sum(x => x.Cantidad) : false;
                    }
                    else
                    {
                        allClear = squaringDailies.Count == daysInBetween && !squaringDailies.Any(x => x.TipoComprobantesFaltantes == eMissingInvoiceType.Recibidos && x.Estatus == DOWNLOAD_COMPLETE)
                                    && (squaringDailies.Sum(x => x.DiferenciaRecibidasMetaVsCFDI) == 0 &&
                                    downloadedInvoices.Count == daysInBetween &&
                                    squaringDailies.Sum(x => x.RecibidasMeta) == downloadedInvoices.Sum(x => x.Cantidad)) ?
                                    squaringDailies.Sum(x => x.RecibidasCFDI) == downloadedInvoices.Sum(x => x.Cantidad) : false;

                    }

                    if (allClear)
                    {
                        // The status is saved before the sibling lookup, so this request counts as
                        // finished when its siblings are checked.
                        metaData.EstatusAuditaNET = SolicitudSAT.Status.Finalizado;
                        project.Solicitud_BAL.Save(metaData);
                        if (!string.IsNullOrWhiteSpace(metaData.Padre))
                        {
                            var allSons = project.Solicitud_BAL.GetSATRequestsByParentID(metaData);
                            // The parent is closed only when every child returned for it is
                            // Finalizado.
                            if (allSons.Count == allSons.Count(x => x.EstatusAuditaNET == SolicitudSAT.Status.Finalizado))
                            {
                                var oFather = project.Solicitud_BAL.GetByIdGenerico(metaData.Padre);

                                // The message changes only for an expired, split or discarded
                                // parent; in any other state the parent keeps its existing
                                // message.
                                if (oFather.EstatusAuditaNET == SolicitudSAT.Status.Expirada) { oFather.Mensaje = "Solicitud dividida por vencimiento finalizada correctamente"; }
                                if (oFather.EstatusAuditaNET == SolicitudSAT.Status.Dividida) { oFather.Mensaje = "Solicitud dividida por error finalizada correctamente"; }
                                if (oFather.EstatusAuditaNET == SolicitudSAT.Status.Descartada) { oFather.Mensaje = "Solicitud descartada por error finalizada correctamente"; };

                                oFather.CodEstatus = "5000";
                                oFather.EstatusAuditaNET = SolicitudSAT.Status.Finalizado;
                                project.Solicitud_BAL.Save(oFather);
                                // The parent's control record is deleted once the parent is
                                // finalized.
                                project.ControlSolicitud_BAL.EliminarRegistro(oFather.IdSolicitud);
                            }
                        }
                    }
                }

                // With no CFDI requests or no candidates, control falls through to return false.
                if (allMetaDataRequests.Any() && allMetaDataCompleteRequests.Any())
                {
                    // FindAll keeps the same request objects, so the statuses set in the loop show
                    // here. The result is true only when the number of CFDI requests equals the
                    // number of candidates this call moved to Finalizado.
                    return allMetaDataRequests.Count == allMetaDataCompleteRequests.Count(x => x.EstatusAuditaNET == SolicitudSAT.Status.Finalizado);
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up the project by userRequest.IdProject in the monitored-projects map and writes
        /// the entry through that project's log component, always at the user-and-support level.
        /// findLast is passed through unchanged.
        /// </summary>
        private CLS_ScheduledDocumentLog_Info SaveLog(CLS_SolicitudUsuario_Info userRequest, eLogType logType, string step, string message, bool findLast)
        {
            return CLS_ServiceSettings.ProjectsMonitored[userRequest.IdProject].ScheduledDocumentLogBAL.SaveLog(
                userRequest, logType, step, message, findLast, eLogLevel.UserAndSupport);
        }
    }
}
