using SATProcessCore.BusinessLayer.Configuration.Service;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.BusinessLayer.Service;
using SATProcessCore.DataLayer.Permissions;
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.EntityObjects.Configuration.Service;
using SATProcessCore.EntityObjects.Permissions;
using SATProcessCore.Global;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    /// <summary>
    /// Monitor de solicitudes SAT del servicio (núcleo; los trabajos están en las otras partes de la clase).
    /// Start llena los proyectos vigilados y arranca el despachador, que en cada ronda lanza cada trabajo periódico
    /// en su propia tarea si su bandera de ocupado está abajo; el trabajo la baja en su finally, después de su
    /// propia espera. Stop cancela y espera a los trabajos que corren (hasta 20 s).
    /// </summary>
    public partial class CLS_MonitorSolicitudesSat_BAL
    {
        #region Propiedades
        /// <summary>
        /// Carpeta de instalación del servicio, donde están Permisos.cfg y Projects.sys.
        /// </summary>
        public string pathinstaltionService { get; set; }
        #endregion

        #region Atributos
        private CLS_Configuration_Info ConfigurationInfo;
        private CancellationTokenSource MonitoringTokenSource;
        private Task _Dispatcher;
        private readonly List<Task> _RunningJobs = new List<Task>();
        private bool _bCheckingCancelados;
        private readonly int TiempoEspera = SATProcessCore.Properties.Settings.Default.CanceledVerificationStartWait;
        private bool _bCheckRequestsByScheduledDocument;
        #endregion

        #region Constructor
        /// <summary>
        /// Lee la configuración del servicio de la carpeta del programa.
        /// </summary>
        public CLS_MonitorSolicitudesSat_BAL()
        {
            CLS_Configuration_BAL configurationBal = new CLS_Configuration_BAL();
            ConfigurationInfo = configurationBal.LoadFromFile();
            if (ConfigurationInfo == null)
                throw new Exception(string.Format("No se encontró la configuración del servicio {0}.", configurationBal.FilePath));
        }
        #endregion

        #region Metodos
        public void Start()
        {
            if (MonitoringTokenSource != null)
                MonitoringTokenSource.Dispose();
            MonitoringTokenSource = new CancellationTokenSource();

            CLS_ServiceSettings.ServiceStartDate = Funciones.GetDateTimeNow();
            CLS_ServiceSettings.SourcePermissions = (CLS_ProjectPermissionFactory_BAL.eSourceData)ConfigurationInfo.SourceData;
            CLS_ServiceSettings.ServiceUserInitials = ConfigurationInfo.MinetraUserInitials;
            CLS_ServiceSettings.ProjectsMonitored = GetProjectsMonitored();
            CLS_PerformAction.UserExecute = LORVAVEX.PROCNASA.GLOBAL.gUsuario;
            Funciones.Log(string.Format("Monitor iniciado con {0} proyecto(s): {1}", CLS_ServiceSettings.ProjectsMonitored.Count,
                string.Join(", ", CLS_ServiceSettings.ProjectsMonitored.Keys)), "Monitor");

            CancellationToken token = MonitoringTokenSource.Token;
            _Dispatcher = Task.Factory.StartNew(() => Dispatch(token), token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public void Stop()
        {
            if (MonitoringTokenSource == null)
                return;

            MonitoringTokenSource.Cancel();
            Task[] running;
            lock (_RunningJobs)
            {
                running = _RunningJobs.Concat(new[] { _Dispatcher }).ToArray();
            }
            try
            {
                // Los trabajos duermen su pausa (hasta minutos) después de cada pasada; se espera lo que tarda
                // el administrador de servicios en dar por detenido el servicio, y los que siguen dormidos terminan
                // con el proceso (son hilos de fondo).
                Task.WaitAll(running, TimeSpan.FromSeconds(20));
            }
            catch (AggregateException)
            {
                // Tareas canceladas antes de empezar.
            }
            Funciones.Log("Monitor detenido", "Monitor");
        }

        /// <summary>
        /// Proyectos que el usuario configurado del servicio puede usar, según el origen de permisos configurado.
        /// </summary>
        private IDictionary<int, ProjectSettings> GetProjectsMonitored()
        {
            IPermissions permissions = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance((CLS_ProjectPermissionFactory_BAL.eSourceData)ConfigurationInfo.SourceData);
            string cfgPath = string.IsNullOrWhiteSpace(pathinstaltionService) ? string.Empty : Path.Combine(pathinstaltionService, CLS_ProjectPermissionBase_BAL.PermissionsFileName);
            ProjectPermission permission = permissions.GetByUserInitials(ConfigurationInfo.MinetraUserInitials, cfgPath);
            return permission.Projects.ToDictionary(x => x.Id, x => new ProjectSettings(x));
        }

        private void Dispatch(CancellationToken Token)
        {
            while (!Token.IsCancellationRequested)
            {
                try
                {
                    lock (_RunningJobs)
                    {
                        _RunningJobs.RemoveAll(x => x.IsCompleted);
                    }
                    DispatchRound();
                }
                catch (Exception ex)
                {
                    Funciones.Log("Dispatch: " + ex.Message, "Monitor");
                }
                Token.WaitHandle.WaitOne(TaskConfigurationBAL.GetSleepTime(TaskCode.RequestMonitor));
            }
        }

        /// <summary>
        /// Una ronda del despachador: una línea RunJob(ref bandera, trabajo) por cada trabajo periódico de las otras
        /// partes de la clase.
        /// </summary>
        private void DispatchRound()
        {
            RunJob(ref _bProcessUserRequests, ProcessUserRequest);
            RunJob(ref _bCheckIntegrity, CheckIntegrityOfUserRequests);
            RunJob(ref _bDownloadDocuments, DownloadDocumentsTask);
            RunJob(ref _bCheckingCancelados, ExecuteVerificationCancellationsTask);
            RunJob(ref _bCheckRequestsByScheduledDocument, VerifyScheduledUserRequests);
        }

        /// <summary>
        /// Aviso por correo del resultado de la verificación de cancelados del documento (cuando los avisos web están
        /// apagados); true si salió.
        /// </summary>
        private bool TaskNotificationCancellation(SATProcessCore.EntityObjects.DownloadCenter.CLS_SchedulingDocument_Info SchedulingDocument)
        {
            return new SATProcessCore.BusinessLayer.CLS_Notification_BAL().SendNotificationCancellation(SchedulingDocument);
        }

        /// <summary>
        /// Lanza el trabajo en su propia tarea si su bandera de ocupado está abajo, y la sube.
        /// </summary>
        private void RunJob(ref bool Busy, Action Job)
        {
            if (Busy)
                return;
            Busy = true;
            lock (_RunningJobs)
            {
                _RunningJobs.Add(Task.Factory.StartNew(Job, MonitoringTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default));
            }
        }

        /// <summary>
        /// Compara el documento programado como se leyó con como quedó: marca Changed en cada empresa que cambió y
        /// devuelve si cambió el documento o alguna de sus empresas (solo entonces se guarda).
        /// </summary>
        private bool CanSaveTheScheduledDocumentForChanges(CLS_SchedulingDocument_Info OldDocument, CLS_SchedulingDocument_Info CurrentDocument, int ProjectId)
        {
            bool changed = OldDocument.Status != CurrentDocument.Status
                || OldDocument.DownloadStatus != CurrentDocument.DownloadStatus
                || OldDocument.VerificationStatus != CurrentDocument.VerificationStatus
                || OldDocument.ProgressPorcentage != CurrentDocument.ProgressPorcentage
                || OldDocument.Information != CurrentDocument.Information
                || OldDocument.Result != CurrentDocument.Result;

            foreach (CLS_SchedulingCompanies_Info company in CurrentDocument.Companies)
            {
                CLS_SchedulingCompanies_Info old = OldDocument.Companies.Find(x => x.Id == company.Id);
                company.Changed = old == null
                    || old.Status != company.Status
                    || old.DownloadStatus != company.DownloadStatus
                    || old.VerificationStatus != company.VerificationStatus
                    || old.ProgressPorcentage != company.ProgressPorcentage
                    || old.StartDate != company.StartDate
                    || old.EndDate != company.EndDate
                    || old.Information != company.Information
                    || old.Result != company.Result;
                changed |= company.Changed;
            }

            if (changed)
                Funciones.Log(string.Format("Documento programado {0} actualizado desde el proyecto {1}: {2}, {3:0.##} %", CurrentDocument.Id, ProjectId,
                    CurrentDocument.Status, CurrentDocument.ProgressPorcentage), nameof(VerifyScheduledUserRequests));
            return changed;
        }
        #endregion
    }
}
