/*
 * Runs a background monitor that verifies bulk download requests through a web service and then
 * starts their download and import as hidden child processes, keeping the waiting, downloading and
 * importing queues in a state file. StartMonitor logs in, makes the state file path absolute,
 * loads the configuration and each configured project's pending requests, and starts three timers.
 * The verify timer fires after 100 ms and then every Frecuencia minutes: it reloads the requests,
 * checks each one, and queues for download those reported Terminada. The continuous timer runs
 * every 5 seconds: it moves entries between the queues by their database status and the configured
 * limits, then saves the file back. Both cycles select projects by replacing a process-wide
 * connection configuration, so they share one lock; each stops its timers while running and
 * restarts them only while Processing is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Timers;
using System.Xml.Linq;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.MonitorSAT;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.PROCNASA;
using SATProcessCore.BusinessLayer;
using SATProcessCore.BusinessLayer.SATWSProcess;
using SATProcessCore.EntityObjects;
using SATProcessCore.EntityObjects.Enums;
using Status = SATProcessCore.EntityObjects.Enums.SolicitudSAT.Status;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    /// <summary>
    /// Each instance keeps all its state in fields shared by the timer callbacks; SATWSMonitor is
    /// loaded by StartMonitor before any timer is started, and the callbacks dereference it.
    /// </summary>
    public class CLS_MonitorSolicitudesCFDI_BAL
    {
        #region Variables Objects
        /// <summary>
        /// In-memory copy of the monitor state file; it is reloaded from disk at the start of each
        /// queue cycle and by SendRequestToWait, so any change not saved to the file is lost at the
        /// next reload.
        /// </summary>
        private MonitorSAT SATWSMonitor;
        /// <summary>
        /// Fires the verification cycle, first after 100 ms and then every SecondsToWait seconds;
        /// it is stopped while a verification runs and started again afterwards, so the period
        /// counts from the end of one verification.
        /// </summary>
        private Timer VerifyTimer = new Timer();
        /// <summary>
        /// Drives the queue cycle every 5 seconds; the handler stops it on entry and restarts it at
        /// the end, so cycles never overlap and each begins 5 s after the previous one ends.
        /// </summary>
        private Timer ContinuosTimer = new Timer();
        /// <summary>
        /// One-second countdown toward ToProcessDate, started after each verification.
        /// </summary>
        private Timer WaitTimer = new Timer();
        /// <summary>
        /// Verification period in seconds: Frecuencia minutes times 60, with Frecuencia raised to
        /// at least 1; for example Frecuencia 0 or 1 gives 60 and Frecuencia 15 gives 900.
        /// </summary>
        private int SecondsToWait;
        /// <summary>
        /// Set by start and cleared by stop; both cycles check it before restarting timers, so a
        /// stop is not undone by a cycle that was already queued.
        /// </summary>
        private bool Processing;
        /// <summary>
        /// Time the next verification is due, set to now plus SecondsToWait when the verify timer
        /// restarts.
        /// </summary>
        private DateTime ToProcessDate;
        /// <summary>
        /// Starts as the resource value and is made absolute against the base directory by
        /// StartMonitor before any load or save.
        /// </summary>
        private string MonitorConfigPath = SATProcessCore.Properties.Resources.ConfigMonitorSatFileName;
        /// <summary>
        /// Requests loaded by LoadData for all projects, each tagged with its project id;
        /// VerifyRequests walks it and SetEstatusToRow writes status text into it by index.
        /// </summary>
        private List<CLS_SolicitudInfo> SolicitudesListInfo;
        // The verification and the queue cycle run on pool threads and share the state file and
        // the process-wide connection, so they run one at a time under this lock.
        private readonly object CycleLock = new object();
        #endregion
        private Timer TimerTest = new Timer();

        /// <summary>
        /// Does no setup; StartMonitor loads the state and wires the timers.
        /// </summary>
        public CLS_MonitorSolicitudesCFDI_BAL()
        {
        }

        /// <summary>
        /// Order matters: the login and the Projects.sys check come first, then the path fix, then
        /// LoadConfig, which sets SATWSMonitor, then LoadData, which reads its project list, and
        /// only then the timers. Any exception, a failed login included, is logged and no timer is
        /// started, so the service keeps running idle.
        /// </summary>
        public void StartMonitor()
        {
            try
            {
                Log("Monitor de solicitudes iniciado.");

                string[] parametros = new string[] { CLS_Service_BAL.UserLogin, CLS_Service_BAL.UserPassword, "." };

                LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Classes.CLS_Execute PCLSRuntime = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Classes.CLS_Execute();
                string strError = PCLSRuntime.Login(parametros, AppDomain.CurrentDomain.BaseDirectory);

                // Any non-blank text returned by Login counts as an error.
                if (!string.IsNullOrWhiteSpace(strError))
                {
                    throw new Exception("Error al tratar de cargar la configuración de proyecto. Corrija y reinicie el servicio: " + strError);
                }

                // Checked up front because every later project lookup reads this file; without it
                // each request would fail in VerifySelectProject.
                if (!File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Projects.sys")))
                {
                    throw new Exception("No se encontró el archivo [Projects.sys]. Corrija y reinicie el servicio.");
                }

                MonitorConfigPath = FixPath(MonitorConfigPath);
                // LoadConfig must run before LoadData, which iterates SATWSMonitor.Proyectos.
                LoadConfig();
                LoadData();


                // The handlers are attached only after the loads succeed; an exception above
                // leaves all three timers stopped and without handlers.
                WaitTimer.Elapsed += new ElapsedEventHandler(WaitTimer_Tick);
                WaitTimer.Interval = 1000;

                ContinuosTimer.Elapsed += new ElapsedEventHandler(ContinuosTimer_Tick);
                ContinuosTimer.Interval = 5000;

                // No interval is set here; StartBarButtonItem_ItemClick sets the 100 ms first
                // interval and VerifyTimer_Tick replaces it with the configured period.
                VerifyTimer.Elapsed += new ElapsedEventHandler(VerifyTimer_Tick);

                StartBarButtonItem_ItemClick();
            }
            catch (Exception ex)
            {
                Log("StartMonitor: " + ex.Message);
            }
        }

        /// <summary>
        /// Takes the cycle lock, so it blocks until a running verification or queue cycle finishes.
        /// </summary>
        public void StopMonitor()
        {
            try
            {
                Log("Monitor de solicitudes detenido.");
                StopBarButtonItem_ItemClick();
            }
            catch (Exception ex)
            {
                Log("StopMonitor: " + ex.Message);
            }
        }

        #region Buttons Event Handlers
        /// <summary>
        /// Makes the first verification run almost at once (100 ms) and the first queue cycle after
        /// 5 s; both run on pool threads and serialize on CycleLock.
        /// </summary>
        private void StartBarButtonItem_ItemClick()
        {
            // Must be set before the timers start, because each cycle returns without restarting
            // its timers while this is false.
            Processing = true;
            VerifyTimer.Interval = 100;
            VerifyTimer.Start();
            ContinuosTimer.Start();
        }

        private void StopBarButtonItem_ItemClick()
        {
            // The countdown timer stops first, and Processing is cleared before the work timers
            // stop. The lock waits for a running cycle, which then restarts nothing.
            lock (CycleLock)
            {
                WaitTimer.Stop();
                Processing = false;
                VerifyTimer.Stop();
                ContinuosTimer.Stop();
            }
        }
        #endregion

        #region Timer Callback
        /// <summary>
        /// Recomputes the period on every tick from the state file's Frecuencia, which the queue
        /// cycle reloads, so an edited value applies from the next tick; then runs the
        /// verification. Errors are logged; one thrown inside ExecuteVerifyRequests after it
        /// stopped the timers leaves them stopped.
        /// </summary>
        private void VerifyTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                SecondsToWait = Math.Max(1, SATWSMonitor.Configuracion.Frecuencia) * 60; //Se realiza el ciclo continuo cada n segundos configurados por el usuario
                // On the first tick the interval is 100, so the period replaces it; later it
                // changes only if the configured value changed. Example: Frecuencia 10 gives
                // SecondsToWait 600 and an interval of 600000 ms.
                if ((VerifyTimer.Interval == 100 && SecondsToWait > 0) || VerifyTimer.Interval != SecondsToWait * 1000)
                {
                    VerifyTimer.Interval = SecondsToWait * 1000;
                }

                ExecuteVerifyRequests();
            }
            catch (Exception ex)
            {
                Log("VerifyTimer_Tick: " + ex.Message);
            }
        }

        /// <summary>
        /// Works out the time left until ToProcessDate as zero-padded hours, minutes and seconds;
        /// for example 1 h 5 min 9 s gives "01 hrs 05 min 09 s". TimeSpan.Hours leaves out whole
        /// days.
        /// </summary>
        private void WaitTimer_Tick(object sender, EventArgs e)
        {
            if (SecondsToWait > 0)
            {
                TimeSpan res = ToProcessDate - DateTime.Now;
                string message = string.Format("La verificación iniciará en {0} hrs {1} min {2} s", string.Format("{0:00}", res.Hours), string.Format("{0:00}", res.Minutes), string.Format("{0:00}", res.Seconds));
            }
        }

        /// <summary>
        /// Queue cycle: it keeps downloads still in progress and moves finished ones to the import
        /// queue, launches waiting downloads up to the limit, keeps imports still in progress, and
        /// launches waiting imports within the global and per-project limits. Each list is rebuilt
        /// into a new list, so an entry that is dropped simply never reaches the single save at the
        /// end.
        /// </summary>
        private void ContinuosTimer_Tick(object sender, EventArgs e)
        {
            // Taken with Enter and Exit rather than lock; the finally releases it even when the
            // cycle throws.
            System.Threading.Monitor.Enter(CycleLock);
            try
            {
                // Stopped first so no second tick runs while this one holds the lock. If anything
                // outside the per-item try blocks throws, the catch below skips the restart, and
                // the timer stays stopped until the next verification starts it again.
                ContinuosTimer.Stop();

                #region Información Actualizada Ciclo Inicial
                // Reloaded so entries written by SendRequestToWait, and any edits made to the
                // file, are part of this cycle.
                SATWSMonitor = MonitorSAT.LoadFromFile(MonitorConfigPath);
                #endregion

                //Sección Descargando - Pasa a Descargada
                List<MonitorSATDescargando> newDescargando = new List<MonitorSATDescargando>();
                // newDescargando collects what is still downloading; its count also seeds the
                // download limit check below.
                foreach (MonitorSATDescargando dItem in SATWSMonitor.Descargando)
                {
                    try
                    {
                        var factConn = new LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer.CLS_Project();
                        // The request is read with the project's SystemConnectionString, and
                        // VerifySelectProject also switches the global configuration to the same
                        // project.
                        var _project = GetProjectFromSys(dItem.IdProyecto);
                        var _key = factConn.GetConnectionStringsObject(_project).SystemConnectionString;

                        VerifySelectProject(dItem.IdProyecto);
                        CLS_SolicitudInfo solInfo = new CLS_Solicitud_BAL("").GetEntityObject(dItem.NumDocSolicitud, _key);

                        // Descargando and Terminada keep the entry as downloading; Descargada
                        // moves it to the end of the import queue with the next priority number;
                        // any other status drops it from both lists.
                        if (solInfo.EstatusAuditaNET == Status.Descargando || solInfo.EstatusAuditaNET == Status.Terminada)
                        {
                            newDescargando.Add(dItem);
                        }
                        else if (solInfo.EstatusAuditaNET == Status.Descargada)
                        {
                            // The import queue may be null in the file, so it is created before
                            // the first append.
                            if (SATWSMonitor.EnEsperaImportacion == null) SATWSMonitor.EnEsperaImportacion = new List<MonitorSATEnEsperaDeImportacion>();
                            SATWSMonitor.EnEsperaImportacion.Add(new MonitorSATEnEsperaDeImportacion { NumDocSolicitud = solInfo.Id, IdSolicitudSAT = solInfo.IdSolicitud, IdProyecto = dItem.IdProyecto, Prioridad = SATWSMonitor.EnEsperaImportacion.Count + 1 });
                        }
                    }
                    catch (Exception ex)
                    {
                        // An item whose lookup throws is logged and not carried into
                        // newDescargando, so it leaves the downloading list.
                        Log(string.Format("Error al encolar descarga (Proyecto: {0}, NumDocSolicitud: {1}). {2}", dItem.IdProyecto, dItem.IdSolicitudSAT, ex.Message));
                    }
                }

                //Lanzar Descargas
                List<MonitorSATEnEsperaDeDescarga> newEnEsperaDescarga = new List<MonitorSATEnEsperaDeDescarga>();
                // The lowest Prioridad launches first; List.Sort is not stable, so entries with
                // equal priority may come in any order.
                SATWSMonitor.EnEsperaDescarga.Sort(delegate (MonitorSATEnEsperaDeDescarga x, MonitorSATEnEsperaDeDescarga y)
                {
                    return x.Prioridad.CompareTo(y.Prioridad);
                });
                foreach (MonitorSATEnEsperaDeDescarga dItem in SATWSMonitor.EnEsperaDescarga)
                {
                    try
                    {
                        // A limit of 0 means no limit: every waiting download is launched in this
                        // cycle.
                        if (SATWSMonitor.Configuracion.DescargasSimultaneas == 0)
                        {
                            LaunchDownload(new CLS_SolicitudInfo { Id = dItem.NumDocSolicitud, ProjectId = dItem.IdProyecto });
                            newDescargando.Add(new MonitorSATDescargando { NumDocSolicitud = dItem.NumDocSolicitud, IdSolicitudSAT = dItem.IdSolicitudSAT, IdProyecto = dItem.IdProyecto });
                        }
                        else if (SATWSMonitor.Configuracion.DescargasSimultaneas > newDescargando.Count)
                        {
                            // The count includes downloads still running from earlier cycles.
                            // Example: limit 2, one still running and three waiting with
                            // priorities 1 to 3: the first is launched and the other two stay
                            // waiting, renumbered 1 and 2.
                            LaunchDownload(new CLS_SolicitudInfo { Id = dItem.NumDocSolicitud, ProjectId = dItem.IdProyecto });
                            newDescargando.Add(new MonitorSATDescargando { NumDocSolicitud = dItem.NumDocSolicitud, IdSolicitudSAT = dItem.IdSolicitudSAT, IdProyecto = dItem.IdProyecto });
                        }
                        else
                        {
                            // Waiting entries are renumbered 1, 2, 3 in sorted order, so
                            // priorities in the saved file stay contiguous.
                            dItem.Prioridad = newEnEsperaDescarga.Count + 1;
                            newEnEsperaDescarga.Add(dItem);
                        }
                    }
                    catch (Exception ex)
                    {
                        // If LaunchDownload throws before the add, the entry ends up in neither
                        // list.
                        Log(string.Format("Error al ejecutar descarga (Proyecto: {0}, NumDocSolicitud: {1}). {2}", dItem.IdProyecto, dItem.IdSolicitudSAT, ex.Message));
                    }
                }

                //Sección Importación
                List<MonitorSATImportando> newImportando = new List<MonitorSATImportando>();
                // Imports are kept while their status is Extrayendo, Importando or Descargada; any
                // other status or a failed lookup drops them, which frees a slot for the launch
                // step below.
                foreach (MonitorSATImportando iItem in SATWSMonitor.Importando)
                {
                    try
                    {
                        var factConn = new LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer.CLS_Project();
                        var _project = GetProjectFromSys(iItem.IdProyecto);
                        var _key = factConn.GetConnectionStringsObject(_project).SystemConnectionString;

                        VerifySelectProject(iItem.IdProyecto);
                        CLS_SolicitudInfo solInfo = new CLS_Solicitud_BAL("").GetEntityObject(iItem.NumDocSolicitud, _key);

                        if (solInfo.EstatusAuditaNET == Status.Extrayendo || solInfo.EstatusAuditaNET == Status.Importando || solInfo.EstatusAuditaNET == Status.Descargada)
                        {
                            newImportando.Add(iItem); 
                        }
                    }
                    catch (Exception ex)
                    {
                        Log(string.Format("Error al encolar importación (Proyecto: {0}, NumDocSolicitud: {1}). {2}", iItem.IdProyecto, iItem.IdSolicitudSAT, ex.Message));
                    }
                }

                //Lanzar Importaciones
                List<MonitorSATEnEsperaDeImportacion> newEnEsperaImportacion = new List<MonitorSATEnEsperaDeImportacion>();
                // This queue also holds entries moved in from the downloading section in this same
                // cycle, so a finished download can start importing right away.
                SATWSMonitor.EnEsperaImportacion.Sort(delegate (MonitorSATEnEsperaDeImportacion x, MonitorSATEnEsperaDeImportacion y)
                {
                    return x.Prioridad.CompareTo(y.Prioridad);
                });

                foreach (MonitorSATEnEsperaDeImportacion iEsperando in SATWSMonitor.EnEsperaImportacion)
                {
                    try
                    {
                        // Two limits apply: ImportacionesSimultaneas caps all running imports and
                        // ImportacionesPorEmpresa caps those of one project, with 0 turning a
                        // limit off. An import starts only when both allow it; otherwise it stays
                        // waiting with a renumbered priority.
                        if (SATWSMonitor.Configuracion.ImportacionesSimultaneas == 0)
                        {
                            if (SATWSMonitor.Configuracion.ImportacionesPorEmpresa == 0)
                            {
                                LaunchImport(new CLS_SolicitudInfo { Id = iEsperando.NumDocSolicitud, ProjectId = iEsperando.IdProyecto });
                                newImportando.Add(new MonitorSATImportando { NumDocSolicitud = iEsperando.NumDocSolicitud, IdSolicitudSAT = iEsperando.IdSolicitudSAT, IdProyecto = iEsperando.IdProyecto });
                            }
                            else if (SATWSMonitor.Configuracion.ImportacionesPorEmpresa > newImportando.FindAll(x => { return x.IdProyecto == iEsperando.IdProyecto; }).Count)
                            {
                                // The per-project count covers running imports, those launched
                                // earlier in this loop included.
                                LaunchImport(new CLS_SolicitudInfo { Id = iEsperando.NumDocSolicitud, ProjectId = iEsperando.IdProyecto });
                                newImportando.Add(new MonitorSATImportando { NumDocSolicitud = iEsperando.NumDocSolicitud, IdSolicitudSAT = iEsperando.IdSolicitudSAT, IdProyecto = iEsperando.IdProyecto });
                            }
                            else
                            {
                                iEsperando.Prioridad = newEnEsperaImportacion.Count + 1;
                                newEnEsperaImportacion.Add(iEsperando);
                            }
                        }
                        else if (SATWSMonitor.Configuracion.ImportacionesSimultaneas > newImportando.Count)
                        {
                            // Example with global limit 3 and per-project limit 1, importing [P1]
                            // and waiting [P1, P2, P2]: the waiting P1 stays queued as priority 1,
                            // the first P2 starts (two running), and the second P2 stays queued as
                            // priority 2.
                            if (SATWSMonitor.Configuracion.ImportacionesPorEmpresa == 0)
                            {
                                LaunchImport(new CLS_SolicitudInfo { Id = iEsperando.NumDocSolicitud, ProjectId = iEsperando.IdProyecto });
                                newImportando.Add(new MonitorSATImportando { NumDocSolicitud = iEsperando.NumDocSolicitud, IdSolicitudSAT = iEsperando.IdSolicitudSAT, IdProyecto = iEsperando.IdProyecto });
                            }
                            else if (SATWSMonitor.Configuracion.ImportacionesPorEmpresa > newImportando.FindAll(x => { return x.IdProyecto == iEsperando.IdProyecto; }).Count)
                            {
                                LaunchImport(new CLS_SolicitudInfo { Id = iEsperando.NumDocSolicitud, ProjectId = iEsperando.IdProyecto });
                                newImportando.Add(new MonitorSATImportando { NumDocSolicitud = iEsperando.NumDocSolicitud, IdSolicitudSAT = iEsperando.IdSolicitudSAT, IdProyecto = iEsperando.IdProyecto });
                            }
                            else
                            {
                                iEsperando.Prioridad = newEnEsperaImportacion.Count + 1;
                                newEnEsperaImportacion.Add(iEsperando);
                            }
                        }
                        else
                        {
                            // Global limit reached: the entry waits whatever the per-project limit
                            // says.
                            iEsperando.Prioridad = newEnEsperaImportacion.Count + 1;
                            newEnEsperaImportacion.Add(iEsperando);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed launch drops the entry from both import lists.
                        Log(string.Format("Error al encolar importación (Proyecto: {0}, NumDocSolicitud: {1}). {2}", iEsperando.IdProyecto, iEsperando.IdSolicitudSAT, ex.Message));
                    }
                }

                #region Asigna y Persiste Información
                // All four lists are replaced together and saved in one write, so the file
                // reflects this cycle's decisions as a whole.
                SATWSMonitor.EnEsperaDescarga = newEnEsperaDescarga;
                SATWSMonitor.Descargando = newDescargando;

                SATWSMonitor.EnEsperaImportacion = newEnEsperaImportacion;
                SATWSMonitor.Importando = newImportando;

                SATWSMonitor.SaveToFile(MonitorConfigPath);
                // The in-memory copy becomes what was just written.
                SATWSMonitor = MonitorSAT.LoadFromFile(MonitorConfigPath);
                #endregion

                // Stays stopped when a stop ran before this cycle took the lock.
                if (Processing)
                {
                    ContinuosTimer.Start();
                }
            }
            catch (Exception ex)
            {
                Log("ContinuosTimer_Tick: " + ex.Message);
            }
            finally
            {
                System.Threading.Monitor.Exit(CycleLock);
            }
        }
        #endregion

        #region Funciones de Procesos
        /// <summary>
        /// Creates a default state file when none exists, so the load below always finds one; then
        /// computes the verification period and deletes old log files.
        /// </summary>
        private void LoadConfig()
        {
            if (!File.Exists(MonitorConfigPath))
            {
                SATWSMonitor = new MonitorSAT();
                SATWSMonitor.SaveToFile(MonitorConfigPath);
            }
            SATWSMonitor = MonitorSAT.LoadFromFile(MonitorConfigPath);
            SecondsToWait = Math.Max(1, SATWSMonitor.Configuracion.Frecuencia) * 60; //Se realiza el ciclo continuo cada n segundos configurados por el usuario

            ClearOldFileLogs();
        }

        /// <summary>
        /// Rebuilds SolicitudesListInfo from every configured project: each project is selected in
        /// turn, its requests with the listed status codes are read, and each row is tagged with
        /// that project's id so VerifyRequests can select it again. A project that fails to connect
        /// or read is logged and skipped, and the others still load.
        /// </summary>
        private void LoadData()
        {
            int[] estatus = new int[] { 0, 2, 1, 3 };


            List<CLS_SolicitudInfo> solicitudesListInfo = new List<CLS_SolicitudInfo>();
            foreach (MonitorSATProyecto proyecto in SATWSMonitor.Proyectos)
            {
                try
                {
                    // Selecting first is what ties the query to this project, since the read below
                    // takes no project argument.
                    VerifySelectProject(proyecto.IdProyecto);
                    List<CLS_SolicitudInfo> _solicitudesListInfo = new CLS_Solicitud_BAL("").GetEntityObjectByEstatus(estatus); //Obtenemos la información de cada solicitud
                    foreach (CLS_SolicitudInfo item in _solicitudesListInfo)
                    {
                        item.ProjectId = proyecto.IdProyecto;
                        solicitudesListInfo.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    Log(string.Format("Error al tratar de cargar las solicitudes del proyecto [{0}] [{1}]: {2}", proyecto.IdProyecto, proyecto.RFCEmpresa, ex.Message));
                }
            }

            // An empty project list only logs; the assigned list is then empty and verification
            // does nothing.
            if (SATWSMonitor.Proyectos.Count <= 0)
            {
                Log("No hay proyectos configurados.");
            }

            // Assigned only once fully built.
            SolicitudesListInfo = solicitudesListInfo;
        }

        /// <summary>
        /// Switches the process-wide PROCNASA.GLOBAL.CONFIG to the given project and checks that
        /// its database answers. It throws for an id of 0 or less, an id not found in Projects.sys,
        /// or a failed connection. Because the configuration is global, the timer cycles that call
        /// it hold CycleLock.
        /// </summary>
        private void VerifySelectProject(int ProjectId)
        {
            if (ProjectId <= 0)
            {
                throw new Exception("No se recibió el Id del proyecto");
            }

            //SETEAR LA CADENA DE CONEXIÓN ANTES GET DATOS
            var iProject = new LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer.CLS_Project();
            // Projects.sys is read and decrypted again on every call.
            var _project = GetProjectFromSys(Convert.ToInt32(ProjectId)); //GET PROJECT

            if (_project == null)
                throw new Exception(string.Format("No fue posible encontrar al proyecto especificado: {0}", ProjectId));

            // The global is replaced before the connection check, so when that check fails it
            // still points at the failing project.
            PROCNASA.GLOBAL.CONFIG = iProject.GetConnectionStringsObject(_project);
            PROCNASA.GLOBAL.CONFIG.CONN_STRING_SIST = PROCNASA.GLOBAL.CONFIG.EstuderConnectionString;
            PROCNASA.GLOBAL.CONFIG.CONN_STRING_PASS = PROCNASA.GLOBAL.CONFIG.PassConnectionString;
            PROCNASA.GLOBAL.CONFIG.CONN_STRING_BOOK = PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
            PROCNASA.GLOBAL.CONFIG.CLAVE_SISTEMA = SATProcessCore.Properties.Resources.ProgramName;

            if (!PROCNASA.DataAccess.SqlHelper.VerifyDatabaseConnection(PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
            {
                throw new Exception(string.Format("No fue posible contectarse al proyecto especificado: {0}", ProjectId));
            }
        }

        /// <summary>
        /// One verification pass: it reloads the request list from the databases, verifies each
        /// request, then restarts the queue timer, the verify timer and the countdown. With
        /// SecondsToWait 300 and a pass ending at 10:00:00, ToProcessDate becomes 10:05:00.
        /// </summary>
        private void ExecuteVerifyRequests()
        {
            // All timers stop while verifying, and the lock waits for a queue cycle already
            // running, so no queue cycle or new verification runs during the web service calls.
            // They restart afterwards, unless the monitor was stopped meanwhile.
            lock (CycleLock)
            {
                WaitTimer.Stop();
                VerifyTimer.Stop();
                ContinuosTimer.Stop();
                LoadData();
                VerifyRequests();
                if (!Processing)
                {
                    return;
                }
                ContinuosTimer.Start();

                // Both assignments of SecondsToWait give at least 60 unless Frecuencia times 60
                // overflows an int, so normally the timers restart here.
                if (SecondsToWait > 0)
                {
                    VerifyTimer.Start();
                    ToProcessDate = DateTime.Now.AddSeconds(SecondsToWait);
                    WaitTimer.Start();
                }
                else
                {
                    Processing = false;
                }
            }
        }

        /// <summary>
        /// Verifies each loaded request in turn and saves the outcome to its project's database.
        /// The server must know the request; one loaded as Terminada is only reset. Otherwise the
        /// web service gives the status: Terminada is recorded and queued for download, and
        /// Aceptada older than HorasDeVida becomes NoRespondida. Each request's failure is caught
        /// on its own, so one bad request does not stop the rest.
        /// </summary>
        private void VerifyRequests()
        {
            // A copy of the reference only; SetEstatusToRow writes through the field, which points
            // at the same list.
            List<CLS_SolicitudInfo> cSolicitudesListInfo = SolicitudesListInfo;
            Log(string.Format("Verificando solicitudes ({0})...", cSolicitudesListInfo == null ? 0 : cSolicitudesListInfo.Count));
            if (cSolicitudesListInfo == null)
            {
                return;
            }

            for (int i = 0; i < cSolicitudesListInfo.Count; i++)
            {
                try
                {
                    // A false answer throws, so the request is not verified and the exception text
                    // becomes its row status.
                    if (!ExistRequestOnServer(cSolicitudesListInfo[i]))
                    {
                        throw new Exception("La solicitud aún no está guardada en el servidor, no se podrá verificar. Contacte soporte técnico para más información");
                    }

                    CLS_SolicitudInfo iSolicitud = cSolicitudesListInfo[i];
                    // Selects the project before any database read or save for this request.
                    VerifySelectProject(iSolicitud.ProjectId);

                    // A request already marked Terminada at load time, and neither waiting for
                    // download nor downloading, is set back to Aceptada. It is then verified again
                    // on a later cycle. One that is already queued or launched is left as it is.
                    if (iSolicitud.EstatusAuditaNET == Status.Terminada)
                    {
                        // Reads the state file into a local copy, so SATWSMonitor itself is left
                        // as it was.
                        MonitorSAT _SATWSMonitor = MonitorSAT.LoadFromFile(MonitorConfigPath);
                        if (_SATWSMonitor.EnEsperaDescarga == null)
                        {
                            _SATWSMonitor.EnEsperaDescarga = new List<MonitorSATEnEsperaDeDescarga>();
                        }
                        if (_SATWSMonitor.EnEsperaDescarga.Exists(x => x.IdSolicitudSAT == iSolicitud.IdSolicitud) == false
                            && (_SATWSMonitor.Descargando == null || _SATWSMonitor.Descargando.Exists(x => x.IdSolicitudSAT == iSolicitud.IdSolicitud) == false))
                        {
                            iSolicitud.EstatusAuditaNET = Status.Aceptada;
                            iSolicitud.DescEstatusAuditaNET = Enum.GetName(typeof(Status), iSolicitud.EstatusAuditaNET);
                            new CLS_Solicitud_BAL("").Save(iSolicitud);
                        }
                        continue;
                    }

                    // Overwritten by the final status text in the catch below.
                    SetEstatusToRow(i, "Verificando...");
                    string strConnection = CLS_Solicitud_BAL.getConneccion(iSolicitud.ProjectId); //OBTIENE CONEXION

                    // The certificate is read through this project's connection, so each request
                    // is verified with its own project's certificate.
                    ConnectorSATCore.BusinessLayer.CLS_SATWS_Peticiones oSATWSPeticiones = new ConnectorSATCore.BusinessLayer.CLS_SATWS_Peticiones(new CLS_Certificate_BAL().GetByConnection(strConnection, iSolicitud.ProjectId));

                    // Requests loaded as Terminada were handled above, so a Terminada status below
                    // was set during this verification call.
                    CLS_VerificacionInfo oVerificacionInfo = new CLS_VerificacionInfo(oSATWSPeticiones.VerifyRequestWSSATNew(iSolicitud, ConnectorSATCore.Requester.TipoDescargaMasivaTerceros.CFDI, ConnectorSATCore.EntityObjects.Enumeradores.Estado_Comprobante.Vigentes, ConnectorSATCore.EntityObjects.Enumeradores.Complemento.todos));

                    if (oVerificacionInfo == null)
                    {
                        throw new Exception("No se pudo obtener respuesta");
                    }

                    // Terminada: the verification result is saved, the server status is set to
                    // Terminada, and the request is queued for download.
                    if (iSolicitud.EstatusAuditaNET == Status.Terminada)
                    {
                        SATWSProcess.CLS_Verificacion_BAL iVerificacionBAL = new SATWSProcess.CLS_Verificacion_BAL("");
                        iVerificacionBAL.Save(oVerificacionInfo);
                        new SATWSProcess.CLS_RequestService(SATProcessCore.BusinessLayer.Permissions.CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance().GetProjectById(iSolicitud.ProjectId, "").EstuderConnectionString)
                            .UpdateStatusRequestOnServer(iSolicitud, "Terminada");

                        int[] iEstatus = new int[] { 7, 9, 8, 16 };

                        CLS_Solicitud_BAL iSolicitudBAL = new CLS_Solicitud_BAL("");
                        List<CLS_SolicitudInfo> sameSolicitudListInfo = iSolicitudBAL.GetEntityObjectByEstatus(iEstatus); //Obtenemos la información de cada solicitud
                        CLS_GeneralConfig_BAL oGeneralConfigBAL = new CLS_GeneralConfig_BAL("");
                        CLS_GeneralConfig_Info oGeneralConfigInfo = oGeneralConfigBAL.GetGeneralConfigInfo();

                        // Both branches act alike: Preguntar and Automatica both queue the request
                        // through SendRequestToWait, and any other descargaAutomatica value leaves
                        // it unqueued; other requests found with these codes do not change that.
                        if (sameSolicitudListInfo != null && sameSolicitudListInfo.Count > 0)
                        {
                            switch (oGeneralConfigInfo.descargaAutomatica)
                            {
                                case CLS_GeneralConfig_Info.TipoDescarga.Preguntar:
                                    string message = string.Concat(string.Format("Solicitud aprobada por el SAT, sin embargo ya hay un proceso de descarga e importación ejecutándose.{0}", Environment.NewLine)
                                                                    + string.Format("¿Desea colocar esta solicitud seleccionada en la cola de espera?.{0}", Environment.NewLine),
                                                                    string.Format("Presione Si para iniciar el proceso después finalizar la descarga actual (En orden de espera).{0}", Environment.NewLine));
                                    SendRequestToWait(iSolicitud);

                                    break;
                                case CLS_GeneralConfig_Info.TipoDescarga.Automatica:
                                    SendRequestToWait(iSolicitud);
                                    break;
                                default: break;
                            }
                        }
                        else
                        {
                            switch (oGeneralConfigInfo.descargaAutomatica)
                            {
                                case CLS_GeneralConfig_Info.TipoDescarga.Preguntar:
                                    string message = string.Concat(
                                                                string.Format("Solicitud aprobada por el SAT.{0}", Environment.NewLine),
                                                                string.Format("¿Desea iniciar la descarga e importación en este momento?{0}", Environment.NewLine));
                                    SendRequestToWait(iSolicitud);

                                    break;
                                case CLS_GeneralConfig_Info.TipoDescarga.Automatica:
                                    SendRequestToWait(iSolicitud);
                                    break;
                                default: break;
                            }
                        }
                    }
                    else if (iSolicitud.EstatusAuditaNET == Status.Aceptada)
                    {
                        // HorasDeVida of 0 or less turns expiry off. Example: HorasDeVida 72 and a
                        // request made 80 hours ago becomes NoRespondida; one made 50 hours ago
                        // stays Aceptada.
                        int hourToExpireOnWS = SATWSMonitor.Configuracion.HorasDeVida;
                        if (hourToExpireOnWS > 0)
                        {
                            if ((DateTime.Now - iSolicitud.FechaSolicitud).TotalHours > hourToExpireOnWS)
                            {
                                iSolicitud.EstatusAuditaNET = Status.NoRespondida;
                            }
                        }
                    }

                    // The saved description always matches the final status name, and the
                    // verification counter rises by one per completed check.
                    iSolicitud.DescEstatusAuditaNET = Enum.GetName(typeof(Status), iSolicitud.EstatusAuditaNET);
                    iSolicitud.NumVerificaciones++;
                    new CLS_Solicitud_BAL("").Save(iSolicitud);
                    // The status name, for example "NoRespondida", reaches the catch as the
                    // exception message.
                    throw new Exception(iSolicitud.DescEstatusAuditaNET);
                }
                catch (Exception ex)
                {
                    // Every outcome, error or not, ends up as the row's status text and in the log.
                    SetEstatusToRow(i, ex.Message);
                    Log(string.Format("Verificación (Proyecto: {0}, NumDocSolicitud: {1}). {2}", cSolicitudesListInfo[i].ProjectId, cSolicitudesListInfo[i].Id, ex.Message));
                }
            }
        }

        /// <summary>
        /// Appends a request at the end of the download queue with the next priority number and
        /// saves the file at once; with two entries waiting, the new one gets Prioridad 3. It
        /// reloads the file first and replaces SATWSMonitor with that copy. Errors are only logged,
        /// so the caller's verification still completes.
        /// </summary>
        private void SendRequestToWait(CLS_SolicitudInfo _Solicitud)
        {
            try
            {
                //Sección Persistencia de Avance en Configuración (Por Exception)
                SATWSMonitor = MonitorSAT.LoadFromFile(MonitorConfigPath);

                #region Al Finalizar persistencia de información
                if (SATWSMonitor.EnEsperaDescarga == null)
                {
                    SATWSMonitor.EnEsperaDescarga = new List<MonitorSATEnEsperaDeDescarga>();
                }
                SATWSMonitor.EnEsperaDescarga.Add(new MonitorSATEnEsperaDeDescarga { NumDocSolicitud = _Solicitud.Id, IdSolicitudSAT = _Solicitud.IdSolicitud, IdProyecto = _Solicitud.ProjectId, Prioridad = SATWSMonitor.EnEsperaDescarga.Count + 1 });
                SATWSMonitor.SaveToFile(MonitorConfigPath);
                #endregion
            }
            catch (Exception ex)
            {
                Log(string.Format("Error al poner en espera la descarga (Proyecto: {0}, NumDocSolicitud: {1}). {2}", _Solicitud.ProjectId, _Solicitud.Id, ex.Message));
            }
        }

        /// <summary>
        /// idx must be a valid index into SolicitudesListInfo; only the in-memory description
        /// changes, not the database.
        /// </summary>
        private void SetEstatusToRow(int idx, string Mssg)
        {
            SolicitudesListInfo[idx].DescEstatusAuditaNET = Mssg;
        }

        /// <summary>
        /// Starts AuditaNET.exe from the base directory, hidden, and returns without waiting;
        /// disposing the Process object does not end the child. For request 15 of project 3 the
        /// arguments read "login" "password" ANDA 15 [ProjectId=3] [EXEC], with both credentials
        /// quoted.
        /// </summary>
        private void LaunchDownload(CLS_SolicitudInfo _solicitudInfo)
        {
            Log(string.Format("Descarga ejecutada: {{Proyecto: {0}, NumDocSolicitud: {1}}}", _solicitudInfo.ProjectId, _solicitudInfo.Id));
            using (Process pFouanda = new Process())
            {
                pFouanda.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AuditaNET.exe");

                string pParam = string.Format("{0} {1} {2} {3} [ProjectId={4}] [EXEC]", QuoteArgument(GLOBAL.gUsuario.Login), QuoteArgument(GLOBAL.gUsuario.Password), "ANDA", _solicitudInfo.Id, _solicitudInfo.ProjectId);
                pFouanda.StartInfo.Arguments = pParam;
                // The child's working directory is the current directory, which can differ from
                // the base directory the executable is taken from.
                pFouanda.StartInfo.WorkingDirectory = Environment.CurrentDirectory;

                pFouanda.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                pFouanda.Start();
            }
        }

        /// <summary>
        /// Same launch as LaunchDownload with the token ANDB instead of ANDA; unlike LaunchDownload
        /// it is public.
        /// </summary>
        public void LaunchImport(CLS_SolicitudInfo _solicitudInfo)
        {
            Log(string.Format("Importación ejecutada: {{Proyecto: {0}, NumDocSolicitud: {1}}}", _solicitudInfo.ProjectId, _solicitudInfo.Id));
            using (Process pFouanda = new Process())
            {
                pFouanda.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AuditaNET.exe");

                string pParam = string.Format("{0} {1} {2} {3} [ProjectId={4}] [EXEC]", QuoteArgument(GLOBAL.gUsuario.Login), QuoteArgument(GLOBAL.gUsuario.Password), "ANDB", _solicitudInfo.Id, _solicitudInfo.ProjectId);
                pFouanda.StartInfo.Arguments = pParam;
                pFouanda.StartInfo.WorkingDirectory = Environment.CurrentDirectory;

                pFouanda.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                pFouanda.Start();
            }
        }

        /// <summary>
        /// Quotes one argument for standard Windows command-line parsing: backslashes before a
        /// quote are doubled and the quote escaped, and trailing backslashes are doubled so the
        /// closing quote stays a delimiter. Null becomes "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            // Example: a\"b becomes a\\\"b, which parses back to a\"b.
            string escaped = System.Text.RegularExpressions.Regex.Replace(value ?? string.Empty, @"(\\*)""", @"$1$1\""");
            // Example: C:\dir\ becomes C:\dir\\ and is returned as "C:\dir\\", which parses back
            // to C:\dir\.
            escaped = System.Text.RegularExpressions.Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }

        /// <summary>
        /// Deletes top-level .txt files in SATProcessTMP whose names start with LOG and that were
        /// created at or before midnight seven days ago; on the 10th the cutoff is 00:00 on the
        /// 3rd. Every error is swallowed, so cleanup never stops startup. It runs only from
        /// LoadConfig.
        /// </summary>
        private void ClearOldFileLogs()
        {
            try
            {
                DirectoryInfo tmpdir = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SATProcessTMP"));
                if (tmpdir.Exists)
                {
                    FileInfo[] files = tmpdir.GetFiles("*.txt", SearchOption.TopDirectoryOnly).Where(x => x.CreationTime <= DateTime.Now.Date.AddDays(-7)).ToArray();
                    foreach (FileInfo fileItem in files)
                    {
                        try
                        {
                            if (fileItem.Exists)
                            {
                                if (fileItem.Name.StartsWith("LOG"))
                                {
                                    fileItem.Delete();
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Appends one timestamped line, with milliseconds, to a file named by the current date as
        /// yyyyMMdd, creating the folder if needed; a write failure only goes to the console.
        /// </summary>
        private void Log(string msg)
        {
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SATProcessTMP");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                string file = Path.Combine(path, string.Format("LOG_MONITOR_{0}.txt", DateTime.Now.ToString("yyyyMMdd")));
                string sw = string.Concat(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff"), " - ", msg, Environment.NewLine);
                File.AppendAllText(file, sw);
            }
            catch (Exception ex)
            {
                Console.WriteLine("LOG: " + ex.Message);
            }

        }

        /// <summary>
        /// Writes only when that day's debug file already exists and never creates the file or the
        /// folder, so debug output appears only once the file has been created by hand.
        /// </summary>
        private void LogDebug(string msg)
        {
            try
            {
                string file = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SATProcessTMP"), string.Format("LOG_MONITOR_DEBUG_{0}.txt", DateTime.Now.ToString("yyyyMMdd")));

                if (File.Exists(file))
                {
                    string sw = string.Concat(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff"), " - ", msg, Environment.NewLine);
                    File.AppendAllText(file, sw);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("LOG: " + ex.Message);
            }

        }

        /// <summary>
        /// A relative path is anchored at the base directory, so monitor.cfg becomes
        /// BaseDirectory\monitor.cfg; C:\x and \x have a root and are returned unchanged.
        /// </summary>
        private string FixPath(string path)
        {
            if (string.IsNullOrWhiteSpace(Path.GetPathRoot(path)))
            {
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            }
            return path;
        }
        #endregion

        #region ProyectosDB
        /// <summary>
        /// Looks the project up by Id in a fresh read of Projects.sys; returns null when the file
        /// is missing, has no rows, or holds no matching Id.
        /// </summary>
        public CoreFoundation.CHK_NET.EntityObjects.CLS_ProjectInfo GetProjectFromSys(int ProjectId)
        {
            var projects = DeserializeProjects();
            if (projects != null && projects.Count > 0)
            {
                return projects.Find(x => x.Id == ProjectId);
            }
            return null;
        }

        /// <summary>
        /// Reads Projects.sys and decodes it with Funciones.Decodifica_ when the whole text is
        /// Base64. It loads the result as XML into a DataSet and builds one project per row of the
        /// first table, decrypting each column. Returns null when the file is absent or that table
        /// has no rows; any failure, such as a missing column, is rethrown with its message
        /// prefixed by DeserializeProjects.
        /// </summary>
        public List<CoreFoundation.CHK_NET.EntityObjects.CLS_ProjectInfo> DeserializeProjects()
        {
            try
            {
                var path = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Projects.sys");

                if (System.IO.File.Exists(path))
                {
                    string contents = System.IO.File.ReadAllText(path);
                    if (Funciones.IsBase64String(contents))
                    {
                        contents = Funciones.Decodifica_(contents);
                    }

                    using (System.Data.DataSet dataSet = new System.Data.DataSet("ProjectConfiguration"))
                    {
                        System.IO.StringReader stringReader = new System.IO.StringReader(contents);
                        dataSet.ReadXml(stringReader);

                        if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                        {
                            List<CoreFoundation.CHK_NET.EntityObjects.CLS_ProjectInfo> projects = new List<CoreFoundation.CHK_NET.EntityObjects.CLS_ProjectInfo>();

                            foreach (System.Data.DataRow row in dataSet.Tables[0].Rows)
                            {
                                var project = new CoreFoundation.CHK_NET.EntityObjects.CLS_ProjectInfo();

                                // A null ProjectId leaves Id unassigned; the other columns are
                                // read without a null check.
                                if (row["ProjectId"] != DBNull.Value)
                                {
                                    project.Id = Convert.ToInt32(PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["ProjectId"].ToString()));
                                }

                                project.ProjectKey = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["ProjectKey"].ToString().Trim());
                                project.ConfigurationName = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["ProjectName"].ToString().Trim());
                                project.EbookDatabase = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["EbookDatabase"].ToString().Trim());
                                project.EbookPassword = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["EbookPassword"].ToString().Trim());
                                project.EbookServer = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["EbookServer"].ToString().Trim());
                                project.EbookUser = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["EbookUser"].ToString().Trim());
                                project.EstuderDatabase = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["EstuderDatabase"].ToString().Trim());
                                project.EstuderPassword = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["EstuderPassword"].ToString().Trim());
                                project.EstuderServer = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["EstuderServer"].ToString().Trim());
                                project.EstuderUser = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["EstuderUser"].ToString().Trim());
                                project.PasswordDatabase = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["PasswordDatabase"].ToString().Trim());
                                project.PasswordPassword = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["PasswordPassword"].ToString().Trim());
                                project.PasswordServer = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["PasswordServer"].ToString().Trim());
                                project.PasswordUser = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["PasswordUser"].ToString().Trim());
                                project.LicenseObjectId = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["LicenseObjectId"].ToString().Trim());
                                project.LicenseSerial = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["LicenseSerial"].ToString().Trim());

                                projects.Add(project);
                            }

                            return projects;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                var message = string.Format("DeserializeProjects: {0}", ex.Message);
                Console.WriteLine(message);
                throw new Exception(message);
            }
        }
        #endregion

        /// <summary>
        /// Asks the request service whether the request id is known, returning true when the Value
        /// attribute converts to a number above 0. A non-empty Comments attribute is thrown as the
        /// message, which then becomes the row status; a null Value converts to 0 and gives false,
        /// while a non-numeric one throws.
        /// </summary>
        private bool ExistRequestOnServer(CLS_SolicitudInfo SATWSSolicitudInfo)
        {
            try
            {
                Dictionary<string, string> dataToRequest = new Dictionary<string, string>();
                dataToRequest.Add("IdRequestSAT", SATWSSolicitudInfo.IdSolicitud);
                // The service uses the project's Estuder connection string, looked up through the
                // permission factory rather than Projects.sys.
                SATWSProcess.CLS_RequestService iRequestService = new SATWSProcess.CLS_RequestService(SATProcessCore.BusinessLayer.Permissions.CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance().GetProjectById(SATWSSolicitudInfo.ProjectId, "").EstuderConnectionString);
                XDocument doc = iRequestService.CreateXML_Call("Solicitud", dataToRequest, SATWSSolicitudInfo.ProjectId);
                XDocument result = iRequestService.GetRequestSAT(doc);
                string val = iRequestService.GetValueAttrib(result, "Response", "Answer", "Result", "Value");
                string message = iRequestService.GetValueAttrib(result, "Response", "Answer", "Result", "Message");
                string comments = iRequestService.GetValueAttrib(result, "Response", "Answer", "Result", "Comments");
                if (!string.IsNullOrEmpty(comments))
                {
                    throw new Exception(comments);
                }
                return Convert.ToInt32(val) > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
