/*
 * Marks invoices as cancelled in gMaestraSAT and in the metadata store, and runs cancelled-invoice
 * checks over month ranges for projects. ActualizarCanceladosByMetadatos and
 * VerifyAndUpdateCanceledMetadata take cancelled UUIDs, update the stored rows not yet flagged,
 * and pass the changed UUIDs to CLS_BitacoraCanceladosSAT_DAL.InsertFromMetadata. The scheduled,
 * manual and template-driven paths (VerificarMetadatosCancelados, RequestCanceledMetadata,
 * ProcessVerificationsCanceled) split a date span into months and call VerificarCancelados for
 * issued and received invoices. The instance shares the connection strings, LogBAL and an optional
 * PhpWebScraping helper, and each run path ends with SaveExecutionInBitacora.
 */
using ConnectorSATCore.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.PROCNASA.DataAccess;
using static LORVAVEX.PROCNASA.GLOBAL;
using SATDownloaderCore.Global.Struct;
using SATProcessCore.BusinessLayer.DownloadCenter;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.BusinessLayer.WebScraping;
using SATProcessCore.BusinessLayer.WebServices;
using SATProcessCore.DataLayer.SATProcess;
using SATProcessCore.EntityObjects;
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.EntityObjects.Enums;
using SATProcessCore.EntityObjects.Enums.DownloadCenter;
using SATProcessCore.EntityObjects.Permissions;
using SATProcessCore.EntityObjects.SATWSProcess;
using SATProcessCore.Global;
using ServerZeroCore.BusinessLayer;
using ServerZeroCore.EntityObjects;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static ConnectorSATCore.EntityObjects.Enumeradores;
using static LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_SolicitudUsuario_Info;
using static LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_SolicitudUsuario_Info.Tipo_Comprobante;
using static SATProcessCore.EntityObjects.Enums.SolicitudSAT;
using static SATProcessCore.EntityObjects.SATWSProcess.CLS_SatCfdiDiarioInfo;
using static ServerZeroCore.Global.Enumeradores;
using Funciones = SATProcessCore.Global.Funciones;

namespace SATProcessCore.BusinessLayer.SATProcess
{
    /// <summary>
    /// Clase que procesa la verificación de facturas canceladas.
    /// </summary>
    public class CLS_VerificarCancelados_BAL
    {
        /* Campos privados */
        
        /// <summary>
        /// Declaración del BAL de bitácora (log) de cancelados.
        /// </summary>
        private LogVerificationCancelledBAL LogBAL;

        /// <summary>
        /// Used for the gMaestraSAT updates, the metadata queries and the cancellation log inserts.
        /// It holds the system connection string when the constructor gets none.
        /// </summary>
        private string ConnectionString { get; set; }

        /// <summary>
        /// Only passed on to CLS_PhpWebScraping_BAL. It has the same system-connection fallback as
        /// ConnectionString.
        /// </summary>
        private string ConnectionStringCentral { get; set; }

        /// <summary>
        /// Declaración de BAL de detención de cancelados por PHP.
        /// </summary>
        private CLS_PhpWebScraping_BAL PhpWebScraping;

        /* Métodos públicos */

        ///<summary>
        /// Constructor de clase.
        ///</summary>
        public CLS_VerificarCancelados_BAL(int ProjectId = 0, string ConnectionString = "", string ConnectionStringCentral = "")
        {
            // Null, empty and whitespace-only arguments all fall back to
            // CONFIG.SystemConnectionString, so a default-constructed instance points at the
            // system database.
            this.ConnectionString = string.IsNullOrWhiteSpace(ConnectionString) ? CONFIG.SystemConnectionString : ConnectionString;
            this.ConnectionStringCentral = string.IsNullOrWhiteSpace(ConnectionStringCentral) ? CONFIG.SystemConnectionString : ConnectionStringCentral;
            // LogBAL is always created, so every logging call in CheckCancelledWithHandlingErrors
            // and ProcessVerificationsCanceled can rely on it being non-null.
            LogBAL = new LogVerificationCancelledBAL("");
            // PhpWebScraping stays null when ProjectId is 0, which is the default.
            // CheckCancelledWithHandlingErrors calls it in the Recommended fallback and the
            // WebScraping branch, so those branches need an instance built with a project id.
            // Otherwise the call throws, and the catch logs it as a failed verification.
            if (ProjectId != 0) PhpWebScraping = new CLS_PhpWebScraping_BAL(ProjectId, this.ConnectionString, this.ConnectionStringCentral);
        }

        /// <summary>
        /// Devuelve en un dataset los registros en la tabla gMaestraSAT que han sido cancelados de acuerdo a los criterios de consulta.
        /// </summary>
        /// <param name="solicitud">Representa la información de la solicitud hecha para generar los xml.</param>
        /// <exception cref="Exception"></exception>
        public void ActualizarCanceladosByMetadatos(CLS_SolicitudInfo solicitud)
        {
            // The catch only rethrows, so the caller sees the original exception. UPDATE
            // statements already run for earlier rows are not undone here.
            try
            {
                CLS_MetadatosSAT_BAL MTDBAL = new CLS_MetadatosSAT_BAL(this.ConnectionString);
                DateTime fechaInicial = solicitud.FechaInicial;
                DateTime fechaFinal = solicitud.FechaFinal;
                SolicitudSAT.InvoiceType tipoComprobante = solicitud.InvoiceType;
                DateTime now = Funciones.GetDateTimeNow();
                // The returned table must expose the FechaCancelacion and UUID columns read below.
                // A null RFCSolicitante stays null through the null-conditional Trim.
                DataTable UUIDCancelados = MTDBAL.GetCanceled(fechaInicial, fechaFinal, tipoComprobante, solicitud.RFCSolicitante?.Trim());
                
                // One builder is reused for every row and cleared at the top of each iteration, so
                // each UPDATE is sent on its own.
                StringBuilder sb = new StringBuilder();
                string CAMPO_FECHACANCELACION = "FechaCancelacion";
                string CAMPO_UUID = "UUID";
                List<string> listUuidCanceledMetadata = new List<string>();
                foreach (DataRow metaRow in UUIDCancelados.Rows)
                {
                    sb.Clear();
                    // The literal SQL NULL is kept when the column is DBNull. Otherwise it becomes
                    // a single-quoted yyyy-MM-dd HH:mm:ss literal that is written straight into
                    // the statement.
                    string FECHACANCELACION = "NULL";
                    if (metaRow[CAMPO_FECHACANCELACION] != DBNull.Value)
                    {
                        // Converting through ToString means the value is parsed back with the
                        // current culture's date rules.
                        DateTime cancelationDate = Convert.ToDateTime(metaRow[CAMPO_FECHACANCELACION].ToString());
                        FECHACANCELACION = string.Format("'{0:yyyy-MM-dd HH:mm:ss}'", cancelationDate);
                    }
                    string UUID = metaRow[CAMPO_UUID].ToString();
                    sb.AppendLine("UPDATE gMaestraSAT");
                    sb.AppendLine("SET CanceladoSAT = 1");
                    // Single quotes are doubled so initials containing an apostrophe still form a
                    // valid literal. Null initials produce an empty quoted string.
                    sb.AppendLine(", ULTIMOUSR = '" + gUsuario.Iniciales?.Replace("'", "''") + "'");
                    // Every row updated in one call gets the same FHA_CAMBIO, because now is taken
                    // once before the loop.
                    sb.AppendLine(string.Format(", FHA_CAMBIO = '{0:yyyy-MM-dd HH:mm:ss}'", now));
                    sb.AppendLine(", FechaCancelacionSAT = " + FECHACANCELACION);
                    // The wildcards on both sides match any UUIDSAT that contains the UUID text,
                    // so one statement may update more than one row.
                    sb.AppendLine("WHERE UUIDSAT LIKE '%" + UUID.Replace("'", "''") + "%'");
                    // Rows that are already flagged, or whose NUM_DOC is not positive, are
                    // skipped. A rerun over the same range therefore affects 0 rows, and the UUID
                    // is not logged a second time.
                    sb.AppendLine("AND CANCELADOSAT != 1 AND NUM_DOC > 0");
                    // A UUID is collected only when its UPDATE changed at least one row.
                    if (SqlHelper.ExecuteNonQuery(sb.ToString(), this.ConnectionString) > 0)
                    {
                        // This guards against the same UUID appearing twice in the metadata table.
                        if(!listUuidCanceledMetadata.Contains(UUID))
                        {
                            listUuidCanceledMetadata.Add(UUID);
                        }
                    }
                }
                // Nothing goes to the cancellation log when no row changed.
                if(listUuidCanceledMetadata.Any())
                {
                    // The id resolves to 0 when the request lookup returns null or carries no
                    // ScheduledDocumentID.
                    int scheduledDocumentId = new CLS_SolicitudUsuario_BAL("")?.GetEntityObjectByIdInterno(solicitud.IdSolicitudUsuario)?.ScheduledDocumentID ?? 0;
                    // Builds a filter such as UUID = 'a' OR UUID = 'b' and copies the matching
                    // source rows, keeping their columns and cancellation dates. If the metadata
                    // lists a UUID twice, both of its rows are copied.
                    DataTable dataTable = UUIDCancelados.Select(string.Join(" OR ", listUuidCanceledMetadata.Select(x => "UUID = '" + x + "'"))).CopyToDataTable();
                    CLS_BitacoraCanceladosSAT_DAL bitacoraCanceladosSAT_DAL = new CLS_BitacoraCanceladosSAT_DAL("");
                    // The connection string is passed explicitly, since the DAL is constructed
                    // with an empty string.
                    bitacoraCanceladosSAT_DAL.InsertFromMetadata(dataTable, ConnectionString, scheduledDocumentId);
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Verifica el estatus de cancelados de la BD y del WebService, para luego actualizar los registros en la BD.
        /// </summary>
        /// <param name="satRequest">Datos de la solicitud realizada en el SAT.</param>
        /// <param name="MetadataCanceledWS">Metadata de cancelados del WebService.</param>
        /// <param name="scheduledDocumentId">Identificador del documento recurrente.</param>
        public void VerifyAndUpdateCanceledMetadata(CLS_SolicitudInfo satRequest, DataTable MetadataCanceledWS, int scheduledDocumentId)
        {
            // Unlike ActualizarCanceladosByMetadatos, failures here are logged and not rethrown,
            // so callers never see an exception from this method.
            try
            {
                if (MetadataCanceledWS.Rows.Count < 0) return;

                CLS_MetadatosSAT_BAL MetadataBAL = new CLS_MetadatosSAT_BAL(this.ConnectionString);
                InvoiceType TipoComprobante = satRequest.InvoiceType;
                // The initials are captured once and used for every update in this call.
                string lastUser = gUsuario.Iniciales;
                DateTime InitialDate = satRequest.FechaInicial;
                DateTime FinalDate = satRequest.FechaFinal;

                // Both lookups take the WS table as an argument. The loop below then narrows each
                // result to one WS UUID with DataTable.Select.
                DataTable MetaDataBD = MetadataBAL.GetUUIDAndStatusMetadata(TipoComprobante, InitialDate, FinalDate, satRequest.RFCSolicitante?.Trim(), MetadataCanceledWS);
                // This lookup takes no date range, only the invoice type and RFC.
                DataTable CfdiCanceledBD = MetadataBAL.GetUUIDSatAndCanceledSatCFDI(TipoComprobante, satRequest.RFCSolicitante?.Trim(), MetadataCanceledWS);

                var listUuidCanceledMetadata = new List<string>();
                foreach (DataRow RowWS in MetadataCanceledWS.Rows)
                {
                    string UUIDWS = RowWS["UUID"].ToString();
                    // This holds DBNull or, after the conversion below, a quoted date string. It
                    // is passed unchanged as an object to both update methods.
                    var cancellationDateColumnWS = RowWS["FechaCancelacion"];

                    // Per-row errors are swallowed without logging, so one bad UUID or date does
                    // not stop the remaining rows.
                    try
                    {
                        if (cancellationDateColumnWS != DBNull.Value)
                        {
                            DateTime cancellationDate = Convert.ToDateTime(cancellationDateColumnWS.ToString());
                            // Uses the same quoted yyyy-MM-dd HH:mm:ss format as
                            // ActualizarCanceladosByMetadatos.
                            cancellationDateColumnWS = string.Format("'{0:yyyy-MM-dd HH:mm:ss}'", cancellationDate);
                        }
                        if (MetaDataBD.Rows.Count > 0)
                        {
                            // The UUID text goes into the filter expression as is.
                            DataRow[] filterMetadataBD = MetaDataBD.Select("UUID = '" + UUIDWS + "'");
                            foreach (DataRow RowBD in filterMetadataBD)
                            {
                                int cancellationStatus = Convert.ToInt32(RowBD["Estatus"]);
                                string uuid = RowBD["UUID"].ToString();
                                // Any nonzero Estatus triggers the update. Rows with Estatus 0 are
                                // left unchanged.
                                if (cancellationStatus != 0)
                                {
                                    // Metadata updates are not added to the cancellation log list.
                                    // Only gMaestraSAT changes are.
                                    MetadataBAL.UpdateMetadataByUUID(uuid, lastUser, cancellationDateColumnWS);
                                }
                            }
                        }
                        if (CfdiCanceledBD.Rows.Count > 0)
                        {
                            DataRow[] filterCfdiCanceledBD = CfdiCanceledBD.Select("UUIDSAT = '" + UUIDWS + "'");
                            // Only UUIDSAT values whose CanceladoSAT was not 1 come back, so rows
                            // that were already flagged are not logged again.
                            List<string> listUuid = ProcessUpdateCanceledCfdi(MetadataBAL, filterCfdiCanceledBD, lastUser, cancellationDateColumnWS);
                            if (listUuid.Any())
                            {
                                listUuidCanceledMetadata.AddRange(listUuid);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        /*si hay error en algun registro, continue con el resto de registro */
                    }
                }
                if (listUuidCanceledMetadata.Any())
                {
                    // The returned values come from a UUIDSAT = UUIDWS match, so they find their
                    // rows in the WS table. Repeated values only repeat OR terms, and each row is
                    // still selected once.
                    DataTable dataTable = MetadataCanceledWS.Select(string.Join(" OR ", listUuidCanceledMetadata.Select(x => "UUID = '" + x + "'"))).CopyToDataTable();
                    CLS_BitacoraCanceladosSAT_DAL bitacoraCanceladosSAT_DAL = new CLS_BitacoraCanceladosSAT_DAL("");
                    // Uses the caller's scheduledDocumentId instead of looking it up, as
                    // ActualizarCanceladosByMetadatos does.
                    bitacoraCanceladosSAT_DAL.InsertFromMetadata(dataTable, ConnectionString, scheduledDocumentId);
                }
            }
            catch (Exception error)
            {
                Funciones.Log("VerifyAndUpdateCanceledGmaestra msj: " + error.Message, "VerifyAndUpdateCanceledGmaestra");
            }
        }

        /// <summary>
        /// Función que actualiza en la tabla gMaestraSAT los cfdi que fueron cancelados.
        /// </summary>        
        /// <param name="MetadataBAL">Clase BAL de CLS_MetadatosSAT</param>
        /// <param name="filterCfdiCanceledBD">Registros filtrados de cancelados en la gMaestraSAT</param>
        /// <param name="lastUser">Iniciales del último usuario</param>
        /// <param name="cancellationDateColumnWS">Fecha de cancelación</param>
        /// <returns>Listado de uuids actualizados</returns>
        private List<string> ProcessUpdateCanceledCfdi(CLS_MetadatosSAT_BAL MetadataBAL, DataRow[] filterCfdiCanceledBD, string lastUser, object cancellationDateColumnWS)
        {
            // Any error returns an empty list. Rows updated earlier in the same call then stay
            // updated but are not reported for the cancellation log.
            try
            {
                List<string> listUuidCanceledMetadata = new List<string>();
                foreach (DataRow RowDB in filterCfdiCanceledBD)
                {
                    // A value of 1 means the row is already flagged. Any other value, such as 0,
                    // leads to an update.
                    int cancellationSatStatus = Convert.ToInt32(RowDB["CanceladoSAT"]);
                    string uuidSat = RowDB["UUIDSAT"].ToString();
                    if (cancellationSatStatus != 1)
                    {
                        // The UUID is added before the update runs. If the update throws, the
                        // catch discards the whole list anyway.
                        listUuidCanceledMetadata.Add(uuidSat);
                        MetadataBAL.UpdateGMaestraByUUID(uuidSat, lastUser, cancellationDateColumnWS);
                    }
                }
                return listUuidCanceledMetadata;
            }
            catch (Exception error)
            {
                Funciones.Log("ProcessUpdateCanceledCfdi msj: " + error.Message, "ProcessUpdateCanceledCfdi");
                return new List<string>();
            }
        }

        /// <summary>
        /// Verifica si una factura ha sido cancelada y la marca como cancelada
        /// </summary>
        /// <param name="MonitoringTokenSource">Control para determinar cuando el servicio de monitoreo realmente se detiene</param>
        public void VerificarMetadatosCancelados(CancellationTokenSource MonitoringTokenSource)
        {
            // Only this fixed time is supplied. How it is matched against the clock is decided by
            // IsTimeToExecuteTask.
            DateTime dtmVerifyTime = new DateTime(2000, 1, 1, 2, 0, 0);   //Hora en la que verificará 2:00 am
            VerificarMetadatosCancelados(MonitoringTokenSource, dtmVerifyTime);
        }

        /// <summary>
        /// Verifica si una factura ha sido cancelada y la marca como cancelada
        /// </summary>
        /// <param name="MonitoringTokenSource">Control para determinar cuando el servicio de monitoreo realmente se detiene</param>
        /// <param name="time">Momento de la verificación</param>
        public void VerificarMetadatosCancelados(CancellationTokenSource MonitoringTokenSource, DateTime time)
        {
            // The outer catch covers loading the permissions. The per-project try below keeps one
            // project's failure from stopping the rest.
            try
            {
                // The project list comes from the service user's permissions, looked up by
                // CLS_ServiceSettings.ServiceUserInitials from the configured permission source.
                ProjectPermission ServicePermission = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance(CLS_ServiceSettings.SourcePermissions).GetByUserInitials(CLS_ServiceSettings.ServiceUserInitials);
                CLS_Execution_BAL exec_bal = new CLS_Execution_BAL();

                foreach (Project iproject in ServicePermission.Projects)
                {
                    CLS_Execution_Info exec_info;
                    try
                    {
                        // Projects with an id of zero or less are never scheduled.
                        if (iproject.Id <= 0) continue;

                        CLS_ScheduledTask_Info scheduledTask = new CLS_ScheduledTask_Info();
                        // Each project gets its own key, so its daily schedule is tracked
                        // separately. For example, project 12 becomes CANCELADOS_12.
                        scheduledTask.Key = string.Format("CANCELADOS_{0}", iproject.Id);
                        scheduledTask.Periodicity = ServerZeroCore.Global.Enumeradores.ePeriodicidad.Diario;          //Se hará la verificación una vez al día
                        scheduledTask.Time = time;                                              //A las dos am, porque es cuando la operación
                        exec_info = exec_bal.IsTimeToExecuteTask(scheduledTask);                //Está más suspendida
                        // A project is skipped when no execution info comes back, when it is not
                        // yet due, or when a previous run is still marked Executing.
                        if (exec_info == null || !exec_info.IsTimeToExecute || exec_info.Executing) continue;

                        exec_info.LastExecution = DateTime.Now;
                        exec_info.Executing = true;
                        // Executing is saved as true before the task starts, so the next pass
                        // skips this project while it runs. SolicitarMetadatosCancelados clears
                        // the flag in its finally block. The token only keeps the task from
                        // starting if it is already cancelled, because it is not passed into the
                        // work itself, and this loop does not wait for the task.
                        exec_bal.SaveFile(exec_info);
                        /* solicitar los metadatos de recibidos y emitidos */
                        Task.Factory.StartNew(
                            () => SolicitarMetadatosCancelados(iproject, exec_bal, exec_info),
                            MonitoringTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default
                            );
                    }
                    catch (Exception error)
                    {
                        // A failure for one project is logged, and the loop moves on to the next
                        // project.
                        Funciones.Log("Verificación de cancelados: " + error.Message, EventLogEntryType.Error);
                    }
                }
            }
            catch (Exception error)
            {
                Funciones.Log("VerificarMetadatosCancelados: " + error.Message, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Solicita los metadatos de recibidos y emitidos para verificar cancelados
        /// </summary>
        /// <param name="project">Información del proyecto</param>
        /// <param name="exec_bal">Objeto BAL de Ejecución</param>
        /// <param name="exec_info">Objeto de Ejecutción</param>
        private void SolicitarMetadatosCancelados(Project project, CLS_Execution_BAL exec_bal, CLS_Execution_Info exec_info)
        {
            // Initialized before the try so the finally block can still log a range when the
            // failure happens before the dates are set.
            DateTime start_date = DateTime.MinValue;
            DateTime end_date = DateTime.MinValue;
            try
            {
                LORVAVEX.PROCNASA.Funciones.eSplitDateMode splitDateMode = LORVAVEX.PROCNASA.Funciones.eSplitDateMode.Months;
                DateTime now = DateTime.Now;
                /* Fecha inicial: inicio del año en curso */
                start_date = new DateTime(now.Year, 1, 1);
                // From January to April the span starts on the previous year's January 1. For
                // example, in month 3 of year Y the run covers from January 1 of Y-1 to now, about
                // 14 months. In month 5 it covers only year Y so far.
                if (now.Month <= 4)
                {
                    start_date = start_date.AddYears(-1);   //Me posiciono en el año anterior porque estamos en los primeros meses del año
                }
                end_date = now;
                DataTable dtMonths = LORVAVEX.PROCNASA.Funciones.SplitDate(start_date, end_date, 100, splitDateMode);
                // Rows are visited from the last one back to the first. Each row gives an issued
                // check and a received check.
                for (int i = dtMonths.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow row = dtMonths.Rows[i];
                    DateTime StartDate = Convert.ToDateTime(row["StartDate"]);
                    DateTime EndDate = Convert.ToDateTime(row["EndDate"]);
                    try
                    {
                        // Issued and received invoices are checked separately, so a failure in one
                        // type does not skip the other for the same month. VerificarCancelados
                        // returns its error as text, which is thrown here so the catch logs it.
                        string resultado = VerificarCancelados(project, StartDate, EndDate, CLS_SatCfdiDiarioInfo.Tipo.Emitidos);
                        if (!string.IsNullOrEmpty(resultado)) throw new Exception(resultado);
                    }
                    catch (Exception error)
                    {
                        Funciones.Log($"Verificar Emitidos Cancelados: ProjectId={project.Id}, ProjectName={project.Name}, FechaInicial={StartDate}, FechaFinal={EndDate}, Error={error.Message}", EventLogEntryType.Error);
                    }

                    try
                    {
                        string resultado = VerificarCancelados(project, StartDate, EndDate, CLS_SatCfdiDiarioInfo.Tipo.Recibidos);
                        if (!string.IsNullOrEmpty(resultado)) throw new Exception(resultado);
                    }
                    catch (Exception error)
                    {
                        Funciones.Log($"Verificar Recibidos Cancelados: ProjectId={project.Id}, ProjectName={project.Name}, FechaInicial={StartDate}, FechaFinal={EndDate}, Error={error.Message}", EventLogEntryType.Error);
                    }
                }
            }
            catch (Exception error)
            {
                Funciones.Log("SolicitarMetadatosCancelados: " + error.Message, EventLogEntryType.Error);
            }
            finally
            {
                // Executing is reset even after a failure. A failed save is swallowed so that the
                // log entry below is still written.
                try
                {
                    exec_info.Executing = false;
                    exec_bal.SaveFile(exec_info);
                }
                catch
                {
                }
                // The log records the whole span, not each month. Both dates are still
                // DateTime.MinValue if the failure came before they were set.
                SaveExecutionInBitacora(project, start_date, end_date);
            }
        }

        /// <summary>
        /// Procesa las verificaciones de cancelados
        /// </summary>
        public (int, int) ProcessVerificationsCanceled
            (
            Project project,
            CLS_StandardSchedulingDocument StandardSchedulingDocumentBal,
            CLS_SchedulingDocument_Info SchedulingDocument,
            CLS_SchedulingCompanies_Info Company,
            CLS_DownloadCenterTemplateFields_Info DownloadCenterTemplateFieldsInfo
            )
        {
            // The method returns (successful, attempted). For example, a template of any other
            // invoice type over 3 months attempts 6 checks, and one failure gives (5, 6).
            int NumVerificationsOk = 0;  //Número de las verificaciones sin error
            int NumVerifications = 0;    //Número de tipos de verificaciones que se harán

            try
            {
                // Reverse works in place on the returned list, so the months are processed from
                // the last range back to the first.
                var DateRangeByMonth = StandardSchedulingDocumentBal.GenerateDateRangeByMonth(DownloadCenterTemplateFieldsInfo.FechaInicial, DownloadCenterTemplateFieldsInfo.FechaFinal);
                DateRangeByMonth.Reverse();

                foreach (DateRange dateRangeByMonth in DateRangeByMonth)
                {
                    DateTime initialDate = dateRangeByMonth.StartDate;
                    DateTime finalDate = dateRangeByMonth.EndDate;
                    // The template's TipoComprobante is a string converted here. A non-numeric
                    // value throws, and the catch then returns the counts reached so far.
                    int TipoComprobante = Convert.ToInt32(DownloadCenterTemplateFieldsInfo.TipoComprobante);
                    eDownloadBy DownloadBy = DownloadCenterTemplateFieldsInfo.MetodoDescarga;

                    switch (TipoComprobante)
                    {
                        // These enum values are compared numerically with the converted template
                        // value.
                        case (int)CLS_SolicitudUsuario_Info.Tipo_Comprobante.C_Emitidos:
                            NumVerifications += 1;
                            CheckCancelledWithHandlingErrors(project, initialDate, finalDate, CLS_SatCfdiDiarioInfo.Tipo.Emitidos, 
                                SchedulingDocument, Company, DownloadBy, ref NumVerificationsOk);
                            break;

                        case (int)CLS_SolicitudUsuario_Info.Tipo_Comprobante.C_Recibidos:
                            NumVerifications += 1;
                            CheckCancelledWithHandlingErrors(project, initialDate, finalDate, CLS_SatCfdiDiarioInfo.Tipo.Recibidos,
                                SchedulingDocument, Company, DownloadBy, ref NumVerificationsOk);
                            break;

                        // Any value other than the two types counts as two checks and runs issued
                        // before received.
                        default:
                            NumVerifications += 2;
                            CheckCancelledWithHandlingErrors(project, initialDate, finalDate, CLS_SatCfdiDiarioInfo.Tipo.Emitidos, 
                                SchedulingDocument, Company, DownloadBy, ref NumVerificationsOk);
                            CheckCancelledWithHandlingErrors(project, initialDate, finalDate, CLS_SatCfdiDiarioInfo.Tipo.Recibidos, 
                                SchedulingDocument, Company, DownloadBy, ref NumVerificationsOk);
                            break;
                    }
                }

                return (NumVerificationsOk, NumVerifications);
            }
            catch (Exception error)
            {
                // Logged both to the event log and to LogBAL for this schedule and RFC. The
                // partial counts are returned instead of throwing.
                Funciones.Log("ProcessVerificationsCanceled: " + error.Message, EventLogEntryType.Error);
                LogBAL.PushLog(
                    SchedulingDocument.Id,
                    Company.Rfc,
                    (Tipo_Comprobante)Enum.Parse(typeof(Tipo_Comprobante), DownloadCenterTemplateFieldsInfo.TipoComprobante),
                    "Proceso de verificaciones de cancelados",
                    false,
                    "ProcessVerificationsCanceled: " + error.Message,
                    eLogType.Error,
                    eLogLevel.UserAndSupport);

                return (NumVerificationsOk, NumVerifications);
            }
            finally
            {
                // Logs the template's full date range whether the run succeeded or failed.
                SaveExecutionInBitacora(project, DownloadCenterTemplateFieldsInfo.FechaInicial, DownloadCenterTemplateFieldsInfo.FechaFinal);
            }
        }

        /// <summary>
        /// Solicita al SAT la metadata para verificar los cancelados
        /// </summary>
        /// <param name="projects">Lista de proyectos</param>
        /// <param name="startDate">Fecha Inicial</param>
        /// <param name="endDate">Fecha Final</param>
        /// <param name="callBack">Control do BackgroundWork</param>
        public void RequestCanceledMetadata(
            List<Project> projects, 
            DateTime startDate,
            DateTime endDate, 
            CLS_BackgroundCallBack callBack)
        {
            // These copies are kept for the finally block, which logs the whole requested range.
            DateTime start_date = startDate;
            DateTime end_date = endDate;
            Project current_project = null;

            try
            {
                // CONTROLS is fired with false here and with true in the finally block, so the
                // receiver always gets the pair, even when the run fails.
                callBack.FireEvent(new CLS_BackgroundResponseInfo() { StepCustom = "CONTROLS", BoolValue = false });
                callBack.FireEvent(new CLS_BackgroundResponseInfo() { StepCustom = "SHOWLOADING", MssgGral = "Verificando Cancelados", MssgDet = "Iniciando proceso" });
                LORVAVEX.PROCNASA.Funciones.eSplitDateMode splitDateMode = LORVAVEX.PROCNASA.Funciones.eSplitDateMode.Months;
                // The months are computed once and reused for every project.
                DataTable dtMonths = LORVAVEX.PROCNASA.Funciones.SplitDate(start_date, end_date, 100, splitDateMode);

                foreach (Project project in projects)
                {
                    // This is kept outside the try so the finally block logs the last project that
                    // was started.
                    current_project = project;
                    for (int i = dtMonths.Rows.Count - 1; i >= 0; i--)
                    {
                        DataRow row = dtMonths.Rows[i];
                        DateTime StartDate = Convert.ToDateTime(row["StartDate"]);
                        DateTime EndDate = Convert.ToDateTime(row["EndDate"]);

                        /* Primero emitidos para dar prioridad */
                        try
                        {
                            // Issued invoices are checked before received ones for each month. A
                            // failure in one type does not skip the other.
                            callBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOWLOADING", MssgGral = "Verificando emitidos cancelados", MssgDet = "Fechas: " + StartDate.ToShortDateString() + " - " + EndDate.ToShortDateString() });
                            string resultado = VerificarCancelados(project, StartDate, EndDate, CLS_SatCfdiDiarioInfo.Tipo.Emitidos);
                            if (!string.IsNullOrEmpty(resultado)) throw new Exception(resultado);
                        }
                        catch (Exception error)
                        {
                            // Per-type errors only reach the log file, not the callback. The run
                            // still ends with FINISHED.
                            Funciones.Log($"Verificar Emitidos Cancelados: ProjectId={project.Id}, ProjectName={project.Name}, FechaInicial={StartDate}, FechaFinal={EndDate}, Error={error.Message}", "VerifyEmitedMetadata");
                        }

                        try
                        {
                            callBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOWLOADING", MssgGral = "Verificando recibidos cancelados", MssgDet = "Fechas: " + StartDate.ToShortDateString() + " - " + EndDate.ToShortDateString() });
                            string resultado = VerificarCancelados(project, StartDate, EndDate, CLS_SatCfdiDiarioInfo.Tipo.Recibidos);
                            if (!string.IsNullOrEmpty(resultado)) throw new Exception(resultado);
                        }
                        catch (Exception error)
                        {
                            Funciones.Log($"Verificar Recibidos Cancelados: ProjectId={project.Id}, ProjectName={project.Name}, FechaInicial={StartDate}, FechaFinal={EndDate}, Error={error.Message}", "VerifyReceivedMetadata");
                        }
                    }
                }

                // Fired only when the loops complete. Errors thrown by the callback or the split
                // land in the catch, which fires ERROR instead.
                callBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "FINISHED", MssgGral = "Proceso finalizado correctamente." });
            }
            catch (Exception error)
            {
                Funciones.Log("RequestCanceledMetadata: " + error.Message, "RequestCanceledMetadata");
                callBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "ERROR", MssgError = error.Message });
            }
            finally
            {
                callBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "CONTROLS", BoolValue = true });
                SaveExecutionInBitacora(current_project, start_date, end_date);
            }
        }

        ///<summary>
        /// Verifica si una factura a sido cancelada y la marca como cancelada
        ///</summary>
        ///<param name="project">Información del proyecto</param>
        ///<param name="InitialDate">La fecha inicial de la verificación</param>
        ///<param name="FinalDate">La fecha final de la verificación</param>
        ///<param name="TipoComprobante">El tipo de comprobante que verificaremos si ha sido cancelado</param>
        ///<param name="SchedulingDocument">Calendario sincronización de documentos a ejecutar, si es null es manual</param>
        ///<param name="Company">Empresa para la que se verificarán los cancelados, si es null se hará para todas las empresas</param>
        private string VerificarCancelados(
            Project project,
            DateTime InitialDate, 
            DateTime FinalDate, 
            CLS_SatCfdiDiarioInfo.Tipo TipoComprobante,
            CLS_SchedulingDocument_Info SchedulingDocument = null, 
            CLS_SchedulingCompanies_Info Company = null)
        {
            try
            {
                // Uses the project's own EbookConnectionString, not this instance's
                // ConnectionString. Logs go to a per-project subfolder, for example CANCELADOS.12.
                CLS_AnalisisMetadatos analisisMetadatos = new CLS_AnalisisMetadatos(project.EbookConnectionString) {
                    ConnectionString = project.EbookConnectionString,
                    ExecutionPath = AppDomain.CurrentDomain.BaseDirectory,
                    LogSubdir = string.Format("CANCELADOS.{0}", project.Id),
                    InitialDate = InitialDate,
                    FinalDate = FinalDate,
                    Tipo = TipoComprobante,
                    SchedulingDocument = SchedulingDocument,                    
                    Company = Company
                };
                // StartProcess runs over all invoice states. Its returned message is handed on to
                // VerificacionCancelados.
                string recover_msg = analisisMetadatos.StartProcess(ConnectorSATCore.EntityObjects.Enumeradores.Estado_Comprobante.Todos, false);
                // Emitidos maps to Emited, and every other Tipo value maps to Received.
                InvoiceType TipoComprobanteSolicitud = (TipoComprobante == Tipo.Emitidos) ? InvoiceType.Emited : InvoiceType.Received;
                analisisMetadatos.VerificacionCancelados(project, TipoComprobanteSolicitud, recover_msg);
                // Success is an empty string, and failure is the exception message. The method
                // never throws, so each caller decides whether to log the text, rethrow it, or
                // fall back.
                return string.Empty;
            }
            catch (Exception error)
            {
                return error.Message;
            }
        }

        /// <summary>
        /// Guarda el log de la ejecución de la verificación de cancelados.
        /// </summary>
        private void SaveExecutionInBitacora(Project project, DateTime start_date, DateTime end_date)
        {
            // Failures are logged and never thrown, so the finally blocks of the three run paths
            // can call this safely.
            try
            {
                StringBuilder message = new StringBuilder();
                message.AppendFormat("Se ejecutó la verificación de cancelados de forma autompatica: ProjectId={0}, ProjectName={1}, FechaInicial={2}, FechaFinal={3}", project.Id, project.Name, start_date.ToString("yyyy-MM-dd HH:mm:ss"), end_date.ToString("yyyy-MM-dd HH:mm:ss"));
                // The entry is recorded under gUsuario with the VerificacionCanceladosAuto
                // category for every caller, including the manual RequestCanceledMetadata.
                new CLS_Bitacora().PushBitacora(gUsuario, CLS_BitacoraInfo.eType.Log, message.ToString(), "VerificacionCanceladosAuto");
            }
            catch (Exception error)
            {
                Funciones.Log("SaveExecutionInBitacora: " + error.Message, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Verifica la cancelación limpiando los errores previos
        /// </summary>
        /// <param name="initialDate">Fecha Inicial</param>
        /// <param name="finalDate">Fecha Final</param>
        /// <param name="tipo">Tipo de comprobante</param>
        /// <param name="NumVerificationsOk">Número de verificaciones correctas</param>
        private void CheckCancelledWithHandlingErrors(
            Project project,
            DateTime initialDate, 
            DateTime finalDate, 
            CLS_SatCfdiDiarioInfo.Tipo tipo,
            CLS_SchedulingDocument_Info SchedulingDocument,
            CLS_SchedulingCompanies_Info Company,
            eDownloadBy downloadBy,
            ref int NumVerificationsOk)
        {
            // NumVerificationsOk is incremented whenever no exception escapes. That includes cases
            // where VerificarCancelados returned error text that was only logged as a warning, and
            // cases where the scraper returned a negative count.
            try
            {
                string resultado = string.Empty;
                // An eDownloadBy value outside these three cases does nothing here but is still
                // counted as a success.
                switch (downloadBy)
                {
                    case eDownloadBy.Recommended:
                        // Recommended tries the web-service path first. When that returns error
                        // text, it logs a warning and retries through PhpWebScraping for the same
                        // period.
                        resultado = VerificarCancelados(project, initialDate, finalDate, tipo, SchedulingDocument, Company);
                        if (!string.IsNullOrEmpty(resultado))
                        {
                            // SchedulingDocument and Company are dereferenced in every log call,
                            // so this method needs both to be non-null, unlike
                            // VerificarCancelados. The casts to Tipo_Comprobante and InvoiceType
                            // are numeric and depend on the enums sharing values with Tipo.
                            LogBAL.PushLog(SchedulingDocument.Id, Company.Rfc,
                                (CLS_SolicitudUsuario_Info.Tipo_Comprobante)tipo,
                                string.Format("Verificando cancelados por Web Service tipo comprobante: {0}", tipo), false, resultado, eLogType.Warning, eLogLevel.UserAndSupport);
                            LogBAL.PushLog(SchedulingDocument.Id, Company.Rfc,
                                (CLS_SolicitudUsuario_Info.Tipo_Comprobante)tipo,
                                string.Format("Reintentado verificación por PHP WebScrapping tipo comprobante: {0}", tipo), true, $"Período {initialDate} al {finalDate}", eLogType.Information, eLogLevel.UserAndSupport);
                            // The completion entry is written only when the returned count is zero
                            // or more. A negative result leaves only the retry entry.
                            if (PhpWebScraping.DownloadAndImportXml(initialDate, finalDate, (SolicitudSAT.InvoiceType)tipo, true, scheduledDocumentId: SchedulingDocument.Id) >= 0)
                            {
                                LogBAL.PushLog(SchedulingDocument.Id, Company.Rfc,
                                (CLS_SolicitudUsuario_Info.Tipo_Comprobante)tipo,
                                string.Format("Finalizando correctamente la verificación por PHP WebScrapping tipo comprobante: {0}", tipo), true, $"Período {initialDate} al {finalDate}", eLogType.Information, eLogLevel.UserAndSupport);
                            }
                        }
                        break;
                    case eDownloadBy.WebService:
                        resultado = VerificarCancelados(project, initialDate, finalDate, tipo, SchedulingDocument, Company);
                        // The WebService path has no fallback. Error text is logged as a warning,
                        // and the check still counts as successful.
                        if (!string.IsNullOrWhiteSpace(resultado))
                        {
                            LogBAL.PushLog(SchedulingDocument.Id, Company.Rfc,
                                (CLS_SolicitudUsuario_Info.Tipo_Comprobante)tipo,
                                string.Format("Verificando cancelados por Web Service tipo comprobante: {0}", tipo), false, resultado, eLogType.Warning, eLogLevel.UserAndSupport);
                        }
                        break;
                    case eDownloadBy.WebScraping:
                        // The WebScraping path skips VerificarCancelados entirely and calls the
                        // scraper directly.
                        LogBAL.PushLog(SchedulingDocument.Id, Company.Rfc,
                            (CLS_SolicitudUsuario_Info.Tipo_Comprobante)tipo,
                            string.Format("Iniciando la verificación de cancelados por Web Scrapping tipo comprobante: {0}", tipo), true, $"Período {initialDate} al {finalDate}", eLogType.Information, eLogLevel.UserAndSupport);
                        // Uses the same arguments as the Recommended fallback, including the
                        // schedule id.
                        int ComprobantesDescargados = PhpWebScraping.DownloadAndImportXml(initialDate, finalDate, (SolicitudSAT.InvoiceType)tipo, true, scheduledDocumentId: SchedulingDocument.Id);
                        if (ComprobantesDescargados >= 0)
                        {
                            LogBAL.PushLog(SchedulingDocument.Id, Company.Rfc,
                            (CLS_SolicitudUsuario_Info.Tipo_Comprobante)tipo,
                            string.Format("Finalizando la verificación de cancelados por Web Scrapping tipo comprobante: {0}", tipo), true, $"Período {initialDate} al {finalDate}", eLogType.Information, eLogLevel.UserAndSupport);
                        }
                        break;
                }
                NumVerificationsOk += 1;
            }
            catch (Exception error)
            {
                // Exceptions, including a missing PhpWebScraping instance, are logged to both the
                // event log and LogBAL. The ok counter is left unchanged.
                Funciones.Log($"Verificar {tipo} Cancelados: ProjectId={project.Id}, ProjectName={project.Name}, FechaInicial={initialDate}, FechaFinal={finalDate}, Error={error.Message}", EventLogEntryType.Error);
                LogBAL.PushLog(SchedulingDocument.Id, Company.Rfc,
                    (CLS_SolicitudUsuario_Info.Tipo_Comprobante)tipo,
                    string.Format("Verificando cancelados tipo comprobante: {0}", tipo), false, error.Message, eLogType.Error, eLogLevel.UserAndSupport);
            }
        }
    }
}
