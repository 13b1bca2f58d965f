using LORVAVEX.MINETRA.SAT.Descarga.DLL;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.ConstantsObjects.DownloadCenter;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using SATProcessCore.BusinessLayer.DownloadCenter;
using SATProcessCore.BusinessLayer.SATWSProcess;
using SATProcessCore.BusinessLayer.Service;
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.EntityObjects.Enums;
using SATProcessCore.EntityObjects.Enums.DownloadCenter;
using SATProcessCore.Global;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SolicitudStatus = SATProcessCore.EntityObjects.Enums.SolicitudSAT.Status;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    /// <summary>
    /// Solicitudes de usuario del monitor: cada una pendiente se vuelve una solicitud al servicio de descarga masiva
    /// del SAT, que se verifica hasta que está lista; luego pasa por descarga, extracción e importación (cada paso con
    /// CLS_PerformAction, en el módulo, con los límites de ConfigurationInfo) por las listas de pendientes, descargas,
    /// extracciones e importaciones. Una falla detiene la solicitud y su solicitud de usuario. También los documentos
    /// del centro de descargas que se bajan del portal.
    /// </summary>
    public partial class CLS_MonitorSolicitudesSat_BAL
    {
        #region Atributos
        private bool _bProcessUserRequests;
        private bool _bCheckIntegrity;
        private bool _bDownloadDocuments;
        private readonly CLS_SolicitudesQueue _SolicitudesPendientes = new CLS_SolicitudesQueue();
        private readonly CLS_SolicitudesQueue _DescargasPendientes = new CLS_SolicitudesQueue();
        private readonly CLS_SolicitudesQueue _ExtraccionesPendientes = new CLS_SolicitudesQueue();
        private readonly CLS_SolicitudesQueue _ImportacionesPendientes = new CLS_SolicitudesQueue();
        // FinishImportedRequest y la integridad (VerificateUserRequestsAndSatRequestsStatus) leen, cambian y guardan la
        // misma solicitud de usuario desde tareas distintas; nunca lo hacen a la vez.
        private readonly object _UserRequestsLock = new object();
        #endregion

        #region "Solicitudes de usuario"

        /// <summary>
        /// Una ronda de las solicitudes: mueve las listas, envía al SAT las solicitudes de usuario en espera, verifica
        /// las del SAT y lanza los pasos que caben.
        /// </summary>
        private void ProcessUserRequest()
        {
            try
            {
                CheckPendientRequestsBeforeProcess();
                foreach (ProjectSettings project in CLS_ServiceSettings.ProjectsMonitored.Values)
                {
                    try
                    {
                        CLS_DescargaMasivaWS ws = null;
                        SendUserRequests(project, ref ws);
                        VerifySatRequests(project, ref ws);
                        LaunchSteps(project);
                    }
                    catch (Exception ex)
                    {
                        Funciones.Log(string.Format("ProcessUserRequest [{0}]: {1}", project.ProjectId, ex.Message), "RequestMonitor");
                    }
                }
            }
            finally
            {
                _bProcessUserRequests = false;
            }
        }

        /// <summary>
        /// Cada solicitud de usuario en espera se pide al SAT (CFDI del periodo y tipo) y pasa a Procesando; si el SAT
        /// la rechaza o falla, queda Detenido con el mensaje. Mientras una histórica se procesa, las demás esperan
        /// recursos disponibles.
        /// </summary>
        private void SendUserRequests(ProjectSettings project, ref CLS_DescargaMasivaWS ws)
        {
            List<CLS_SolicitudUsuario_Info> waiting = project.CentralSolicitudUsuario_BAL.GetUserRequestsByStatus(project.ProjectId, CLS_SolicitudUsuario_Info.Estatus_Solicitud.EnEspera);
            if (!waiting.Any())
                return;

            bool historicRunning = project.CentralSolicitudUsuario_BAL.GetUserRequestsByStatus(project.ProjectId, CLS_SolicitudUsuario_Info.Estatus_Solicitud.Procesando).Any(x => x.IsAHistoric);
            foreach (CLS_SolicitudUsuario_Info userRequest in waiting)
            {
                if (historicRunning && !userRequest.IsAHistoric)
                {
                    userRequest.EstatusSolicitud = CLS_SolicitudUsuario_Info.Estatus_Solicitud.EnEsperaDeRecursosDisponibles;
                    project.CentralSolicitudUsuario_BAL.Save(userRequest);
                    continue;
                }
                try
                {
                    ws = ws ?? Authenticate(project);
                    CLS_SolicitudInfo satRequest = new CLS_SolicitudInfo
                    {
                        ProjectId = project.ProjectId,
                        IdSolicitudUsuario = userRequest.IdInterno,
                        TipoSolicitud = "CFDI",
                        InvoiceType = userRequest.TipoComprobante,
                        FechaInicial = userRequest.FechaInicial,
                        // Una fecha final sin hora incluye todo ese día.
                        FechaFinal = userRequest.FechaFinal == userRequest.FechaFinal.Date ? userRequest.FechaFinal.AddDays(1).AddSeconds(-1) : userRequest.FechaFinal
                    };
                    ws.Solicitar(satRequest);
                    project.Solicitud_BAL.Save(satRequest);
                    if (satRequest.Status != SolicitudStatus.Aceptada)
                        throw new Exception(string.Format("El SAT rechazó la solicitud ({0}): {1}", satRequest.CodEstatus, satRequest.Mensaje));

                    project.ControlSolicitud_BAL.Registrar(satRequest.IdSolicitud, userRequest.IdInterno);
                    userRequest.EstatusSolicitud = CLS_SolicitudUsuario_Info.Estatus_Solicitud.Procesando;
                    userRequest.Status = CLS_SolicitudUsuario_Info.InternalStatus.ReadyForProcess;
                    userRequest.Mensaje = string.Format("Solicitud {0} aceptada por el SAT", satRequest.IdSolicitud);
                    historicRunning |= userRequest.IsAHistoric;
                    Funciones.Log(userRequest.Mensaje, "Solicitud_" + userRequest.IdInterno);
                }
                catch (Exception ex)
                {
                    userRequest.EstatusSolicitud = CLS_SolicitudUsuario_Info.Estatus_Solicitud.Detenido;
                    userRequest.Status = CLS_SolicitudUsuario_Info.InternalStatus.InternalError;
                    userRequest.Mensaje = ex.Message;
                    Funciones.Log("SendUserRequests: " + ex.Message, "Solicitud_" + userRequest.IdInterno);
                }
                project.CentralSolicitudUsuario_BAL.Save(userRequest);
            }
        }

        /// <summary>
        /// Verifica con el SAT las solicitudes aceptadas o en proceso; una terminada que no está en ninguna lista pasa a
        /// las pendientes de descarga; una rechazada o vencida detiene su solicitud de usuario.
        /// </summary>
        private void VerifySatRequests(ProjectSettings project, ref CLS_DescargaMasivaWS ws)
        {
            foreach (CLS_SolicitudInfo satRequest in project.Solicitud_BAL.GetRequestsByStatus(SolicitudStatus.Aceptada, SolicitudStatus.EnProceso, SolicitudStatus.Terminada))
            {
                satRequest.ProjectId = project.ProjectId;
                if (IsInPipeline(satRequest.IdSolicitud))
                    continue;
                if (satRequest.Status != SolicitudStatus.Terminada)
                {
                    ws = ws ?? Authenticate(project);
                    ws.Verificar(satRequest);
                    project.Solicitud_BAL.Save(satRequest);
                }
                if (satRequest.Status == SolicitudStatus.Terminada)
                    _SolicitudesPendientes.Add(satRequest);
                else if (satRequest.Status == SolicitudStatus.Rechazada || satRequest.Status == SolicitudStatus.Expirada)
                    StopRequest(satRequest);
            }
        }

        private static CLS_DescargaMasivaWS Authenticate(ProjectSettings project)
        {
            CLS_DescargaMasivaWS ws = new CLS_DescargaMasivaWS(project.EbookConnectionString);
            ws.Autenticar();
            return ws;
        }

        private bool IsInPipeline(string IdSolicitud)
        {
            return _SolicitudesPendientes.Contains(IdSolicitud) || _DescargasPendientes.Contains(IdSolicitud)
                || _ExtraccionesPendientes.Contains(IdSolicitud) || _ImportacionesPendientes.Contains(IdSolicitud);
        }

        /// <summary>
        /// Lanza, hasta el límite de pasos en paralelo de cada etapa, las descargas de las pendientes terminadas, las
        /// extracciones de las descargadas y las importaciones de las extraídas.
        /// </summary>
        private void LaunchSteps(ProjectSettings project)
        {
            foreach (CLS_SolicitudInfo ready in _SolicitudesPendientes.GetAll(false).FindAll(x => x.ProjectId == project.ProjectId && x.Status == SolicitudStatus.Terminada))
            {
                if (_DescargasPendientes.GetAll(true).Count(x => x.ProjectId == project.ProjectId) >= ConfigurationInfo.ParallelDownloads)
                    break;
                if (_DescargasPendientes.Add(ready))
                    Launch(project, ready, SolicitudStatus.Descargando, new CLS_PerformAction().ExecuteDownload);
            }
            Launch(project, _ExtraccionesPendientes, SolicitudStatus.Descargada, SolicitudStatus.Extrayendo, ConfigurationInfo.ParallelExtractions, new CLS_PerformAction().ExecuteExtraction);
            Launch(project, _ImportacionesPendientes, SolicitudStatus.Extraido, SolicitudStatus.Importando, ConfigurationInfo.ParallelImportations, new CLS_PerformAction().ExecuteImportation);
        }

        private void Launch(ProjectSettings project, CLS_SolicitudesQueue queue, SolicitudStatus ready, SolicitudStatus running, int limit, Action<CLS_SolicitudInfo> step)
        {
            foreach (CLS_SolicitudInfo request in queue.GetAll(false).FindAll(x => x.ProjectId == project.ProjectId && x.Status == ready && !x.Procesando))
            {
                if (queue.GetAll(true).Count(x => x.ProjectId == project.ProjectId) >= limit)
                    break;
                Launch(project, request, running, step);
            }
        }

        /// <summary>
        /// Corre el paso en su propia tarea; al terminar, la solicitud toma el estado que el módulo guardó. Si el módulo
        /// no llegó a guardar el fin del paso, la solicitud queda en ErrorInterno.
        /// </summary>
        private void Launch(ProjectSettings project, CLS_SolicitudInfo request, SolicitudStatus running, Action<CLS_SolicitudInfo> step)
        {
            SolicitudStatus before = request.Status;
            request.Status = running;
            request.Procesando = true;
            Task.Run(() =>
            {
                string error = null;
                try
                {
                    step(request);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                CLS_SolicitudInfo saved = project.Solicitud_BAL.GetSolicitudById(request.Id, request.ProjectId);
                if (saved.Status == before || saved.Status == running)
                {
                    request.Mensaje = error ?? string.Format("El módulo no terminó el paso {0}; ver la bitácora ExecuteProcess.", running);
                    request.Status = SolicitudStatus.ErrorInterno;
                    request.EstatusAuditaNET = SolicitudStatus.ErrorInterno;
                    project.Solicitud_BAL.Save(request);
                }
                else
                {
                    request.Mensaje = saved.Mensaje;
                    request.EstatusAuditaNET = saved.EstatusAuditaNET;
                    request.Status = saved.Status;
                }
            });
        }

        private void FinishDownloadedRequest(CLS_SolicitudInfo request)
        {
            _DescargasPendientes.Remove(request.IdSolicitud);
            _SolicitudesPendientes.Remove(request.IdSolicitud);
            request.Procesando = false;
            _ExtraccionesPendientes.Add(request);
            Funciones.Log(string.Format("Descargada {0}: {1}", request.IdSolicitud, request.Mensaje), "Solicitud_" + request.IdSolicitudUsuario);
        }

        private void DisposeFailedDownload(CLS_SolicitudInfo request)
        {
            _DescargasPendientes.Remove(request.IdSolicitud);
            _SolicitudesPendientes.Remove(request.IdSolicitud);
            StopRequest(request);
        }

        /// <summary>
        /// Revisa lo extraído: una solicitud de CFDI debe traer tantos XML como el SAT dijo; si cuadra pasa a
        /// importación, si no, se detiene como extracción fallida.
        /// </summary>
        private async void CheckRequestZipAsync(CLS_SolicitudInfo request)
        {
            _ExtraccionesPendientes.Remove(request.IdSolicitud);
            request.Procesando = false;
            try
            {
                ProjectSettings project = CLS_ServiceSettings.ProjectsMonitored[request.ProjectId];
                string folder = Path.Combine(new CLS_smartEngineBAL(project.EbookConnectionString, AppDomain.CurrentDomain.BaseDirectory).GetRequestFolder(request), "XML");
                int files = await Task.Run(() => Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml").Length : 0);
                if (string.Equals(request.TipoSolicitud, "CFDI", StringComparison.OrdinalIgnoreCase) && files != request.NumeroCFDIs)
                {
                    request.Status = SolicitudStatus.ExtraccionFallida;
                    request.Mensaje = string.Format("Los paquetes traen {0} de {1} comprobantes.", files, request.NumeroCFDIs);
                    StopRequest(request);
                    return;
                }
                _ImportacionesPendientes.Add(request);
            }
            catch (Exception ex)
            {
                request.Status = SolicitudStatus.ErrorInterno;
                request.Mensaje = "CheckRequestZipAsync: " + ex.Message;
                StopRequest(request);
            }
        }

        private void DisposeFailedExtraction(CLS_SolicitudInfo request)
        {
            _ExtraccionesPendientes.Remove(request.IdSolicitud);
            StopRequest(request);
        }

        /// <summary>
        /// La solicitud importada queda Finalizado y sale del control; su solicitud de usuario lleva el porcentaje de
        /// sus solicitudes finalizadas y, con todas, queda Pendiente de completarse (CheckIntegrityOfUserRequests). Una
        /// programada cuyo cuadre diario ya cuadra (CompleteScheduledUserRequest con verifyComplete) queda Completado
        /// aquí, como la integridad completa una no programada, y cierra a su solicitud de origen.
        /// </summary>
        private void FinishImportedRequest(CLS_SolicitudInfo request)
        {
            _ImportacionesPendientes.Remove(request.IdSolicitud);
            ProjectSettings project = CLS_ServiceSettings.ProjectsMonitored[request.ProjectId];
            lock (_UserRequestsLock)
            {
                request.Procesando = false;
                request.Status = SolicitudStatus.Finalizado;
                request.EstatusAuditaNET = SolicitudStatus.Finalizado;
                project.Solicitud_BAL.Save(request);
                project.ControlSolicitud_BAL.EliminarRegistro(request.IdSolicitud);

                CLS_SolicitudUsuario_Info userRequest = project.CentralSolicitudUsuario_BAL.GetEntityObjectByIdInterno(request.IdSolicitudUsuario);
                if (userRequest == null)
                    return;
                List<CLS_SolicitudInfo> all = project.Solicitud_BAL.GetAllSATRequestsByIDRequest(request.IdSolicitudUsuario);
                int finished = all.Count(x => x.EstatusAuditaNET == SolicitudStatus.Finalizado);
                userRequest.PorcentajeDescarga = finished * 100.0 / all.Count;
                userRequest.GlobalPercentage = userRequest.PorcentajeDescarga.ToString("0") + "%";
                userRequest.Mensaje = request.Mensaje;
                bool completed = false;
                if (finished == all.Count && userRequest.EstatusSolicitud == CLS_SolicitudUsuario_Info.Estatus_Solicitud.Procesando)
                {
                    completed = userRequest.IsScheduled && CompleteScheduledUserRequest(userRequest, project, true) && CompleteUserRequest(userRequest, project);
                    userRequest.EstatusSolicitud = completed ? CLS_SolicitudUsuario_Info.Estatus_Solicitud.Completado : CLS_SolicitudUsuario_Info.Estatus_Solicitud.Pendiente;
                    if (completed)
                    {
                        userRequest.Status = CLS_SolicitudUsuario_Info.InternalStatus.Done;
                        userRequest.Mensaje = string.Empty;
                    }
                }
                project.CentralSolicitudUsuario_BAL.Save(userRequest);
                if (completed && userRequest.IsAHistoric)
                    FinishHistoricalUserRequests(project, userRequest);
                if (completed && !string.IsNullOrWhiteSpace(userRequest.ParentUserRequest))
                {
                    CLS_SolicitudUsuario_Info origin = project.CentralSolicitudUsuario_BAL.GetEntityObjectByIdInterno(userRequest.ParentUserRequest);
                    if (origin != null) project.RescheduleBAL.CompleteParentRequest(origin);
                }
            }
            Funciones.Log(string.Format("Importada {0}: {1}", request.IdSolicitud, request.Mensaje), "Solicitud_" + request.IdSolicitudUsuario);
        }

        private void DisposeFailedImportation(CLS_SolicitudInfo request)
        {
            _ImportacionesPendientes.Remove(request.IdSolicitud);
            StopRequest(request);
        }

        /// <summary>
        /// La solicitud fallida guarda su estado y sale de las listas; su solicitud de usuario queda Detenido con el
        /// mensaje del error.
        /// </summary>
        private void StopRequest(CLS_SolicitudInfo request)
        {
            ProjectSettings project = CLS_ServiceSettings.ProjectsMonitored[request.ProjectId];
            _SolicitudesPendientes.Remove(request.IdSolicitud);
            request.Procesando = false;
            request.EstatusAuditaNET = request.Status;
            project.Solicitud_BAL.Save(request);

            CLS_SolicitudUsuario_Info userRequest = project.CentralSolicitudUsuario_BAL.GetEntityObjectByIdInterno(request.IdSolicitudUsuario);
            if (userRequest != null)
            {
                userRequest.EstatusSolicitud = CLS_SolicitudUsuario_Info.Estatus_Solicitud.Detenido;
                userRequest.Status = CLS_SolicitudUsuario_Info.InternalStatus.InternalError;
                userRequest.Mensaje = string.Format("{0}: {1}", request.Status, request.Mensaje);
                project.CentralSolicitudUsuario_BAL.Save(userRequest);
            }
            Funciones.Log(string.Format("Solicitud {0} detenida ({1}): {2}", request.IdSolicitud, request.Status, request.Mensaje), "Solicitud_" + request.IdSolicitudUsuario);
        }

        /// <summary>
        /// Una solicitud de usuario no programada está completa cuando todas sus solicitudes del SAT están finalizadas:
        /// lleva el 100 % y el total de comprobantes que el SAT dio.
        /// </summary>
        private bool CompleteUserRequest(CLS_SolicitudUsuario_Info userRequest, ProjectSettings project)
        {
            List<CLS_SolicitudInfo> all = project.Solicitud_BAL.GetAllSATRequestsByIDRequest(userRequest.IdInterno);
            if (!all.Any() || all.Any(x => x.EstatusAuditaNET != SolicitudStatus.Finalizado))
                return false;

            userRequest.TotalComprobantes = all.Where(x => string.Equals(x.TipoSolicitud, "CFDI", StringComparison.OrdinalIgnoreCase)).Sum(x => x.NumeroCFDIs);
            userRequest.PorcentajeDescarga = 100;
            userRequest.GlobalPercentage = "100%";
            return true;
        }

        /// <summary>
        /// Al completarse una solicitud histórica, las del proyecto que esperaban recursos vuelven a estar en espera.
        /// </summary>
        private void FinishHistoricalUserRequests(ProjectSettings project, CLS_SolicitudUsuario_Info userRequest)
        {
            foreach (CLS_SolicitudUsuario_Info waiting in project.CentralSolicitudUsuario_BAL.GetUserRequestsByStatus(project.ProjectId, CLS_SolicitudUsuario_Info.Estatus_Solicitud.EnEsperaDeRecursosDisponibles))
            {
                waiting.EstatusSolicitud = CLS_SolicitudUsuario_Info.Estatus_Solicitud.EnEspera;
                project.CentralSolicitudUsuario_BAL.Save(waiting);
            }
            Funciones.Log(string.Format("Histórica {0} completada", userRequest.IdInterno), "Solicitud_" + userRequest.IdInterno);
        }

        #endregion

        #region "Centro de descargas"

        /// <summary>
        /// Descarga del portal los documentos programados por iniciar cuya fecha ya llegó (de la última semana) y que no
        /// son solicitudes de CFDI, metadatos o cancelados.
        /// </summary>
        private void DownloadDocumentsTask()
        {
            try
            {
                CLS_StandardSchedulingDocument standardSchedulingDocument = new CLS_StandardSchedulingDocument(new CLS_SchedulingDocument_BAL(""), new CLS_SchedulingCompanies_BAL(""), "");
                DateTime now = Funciones.GetDateTimeNow();
                foreach (CLS_SchedulingDocument_Info document in standardSchedulingDocument.GetSchedulingDocuments(now.Date.AddDays(-7), now)
                    .FindAll(x => x.Status == eStatus.TOSTART && !CLS_DocumentKeys.Requests.Contains(x.DocumentKey)))
                {
                    try
                    {
                        DownloadDocuments(document, standardSchedulingDocument);
                    }
                    catch (Exception ex)
                    {
                        Funciones.Log(string.Format("DownloadDocuments [{0}]: {1}", document.Id, ex.Message), "DownloadCenter");
                    }
                }
            }
            catch (Exception ex)
            {
                Funciones.Log("DownloadDocumentsTask: " + ex.Message, "DownloadCenter");
            }
            finally
            {
                _bDownloadDocuments = false;
            }
        }

        #endregion
    }
}
