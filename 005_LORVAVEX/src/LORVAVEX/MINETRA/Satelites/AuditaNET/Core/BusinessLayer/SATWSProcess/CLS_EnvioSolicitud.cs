/*
 * Sends one CFDI bulk download request to the SAT web service for the configured company, after
 * checking that the same request is not already recorded locally or on the central server.
 * EnviarSolicitud loads the company and general configuration into fields, derives the date range
 * and the sender or receiver RFC from Tipo, and runs IsFormValid and IsRankValid before it builds
 * a CLS_SolicitudInfo. An accepted request is saved locally, applied to the daily records and then
 * saved centrally. Progress goes through Log, which appends to a daily file and keeps the latest
 * message in ServerZeroFeedBack, which the ServerZero client returns when asked for status.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.PROCNASA.BusinessLayer;
using SATProcessCore.BusinessLayer;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.BusinessLayer.SATWSProcess;
using SATProcessCore.DataLayer.Permissions;
using SATProcessCore.EntityObjects;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using SATProcessCore.EntityObjects.SATWSProcess;
using ConnectorSATCore.BusinessLayer;
using SATProcessCore.EntityObjects.Enums;
using static SATProcessCore.EntityObjects.SATWSProcess.CLS_SatCfdiDiarioInfo;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess
{
  
    /// <summary>
    /// Holds state for a single send: the input properties are set by the caller, and the private
    /// fields are filled while EnviarSolicitud runs.
    /// </summary>
    public class CLS_EnvioSolicitud
    {
        
        private CLS_CompaniaBAL CompanyBAL = new CLS_CompaniaBAL();
        /// <summary>
        /// Loaded by EnviarSolicitud; IsFormValid and IsRankValid read it without a null check, so
        /// they must only run after it is loaded.
        /// </summary>
        private CLS_CompaniaInfo CompanyInfo = null;
        /// <summary>
        /// Also loaded by EnviarSolicitud; supplies the auto-import flags for the request and the
        /// ForceAnalysis switch read by IsRankValid.
        /// </summary>
        private CLS_GeneralConfig_Info GeneralConfigInfo = null;      
        /// <summary>
        /// Created by ServerZeroConnect; stays null if that method is never called, which
        /// ServerZeroDisconnect allows for.
        /// </summary>
        private CLS_ServerZeroClient SZCliente = null;
        /// <summary>
        /// Latest message logged with feedback enabled, already trimmed; this is the text sent back
        /// on a Status request.
        /// </summary>
        private string ServerZeroFeedBack = string.Empty;

        /// <summary>
        /// Only one of these two is set from Tipo in EnviarSolicitud: Expedidos fills the sender
        /// RFC and Recibidos fills the receiver RFC.
        /// </summary>
        private string RFCEmisor = string.Empty;
        private string RFCReceptor = string.Empty;
        /// <summary>
        /// Used by the central-server calls to look up the project's connection string from its
        /// ProjectId.
        /// </summary>
        private IPermissions permission;

        public DateTime FechaInicial { get; set; }
        public DateTime FechaFinal { get; set; }
        public Tipo Tipo { get; set; }
        public bool Sobreescribir { get; set; }
        public bool MantenerXML { get; set; }
        /// <summary>
        /// When greater than zero, EnviarSolicitud replaces FechaInicial and FechaFinal with a
        /// range counted back from today; otherwise the caller's dates are used as given.
        /// </summary>
        public int DiasAnterioresAyer { get; set; }
        public bool SoloUltimoDia { get; set; }
        public bool dontOpenMonitor { get; set; }
        /// <summary>
        /// Base folder for the log; Log writes under its SATProcessTMP subfolder.
        /// </summary>
        public string ExecutionPath { get; set; }

        /// <summary>
        /// Non-empty after a run means the request was stopped, or sent with a warning;
        /// EnviarSolicitud reads it at the end to choose its closing log message.
        /// </summary>
        private string m_ServerZeroResult = string.Empty;
        public string ServerZeroResult
        {
            get { return m_ServerZeroResult; }
            // Setting a non-blank value also logs it as feedback, so the same text reaches both
            // the log file and ServerZeroFeedBack.
            set
            {
                m_ServerZeroResult = value;
                if (!string.IsNullOrWhiteSpace(m_ServerZeroResult))
                {
                    Log(m_ServerZeroResult.Trim());
                }
            }
        }

        public CLS_EnvioSolicitud()
        {
            // Taken once here so that ExistRequestOnServer and SaveRequestOnServer share the same
            // permissions instance.
            this.permission = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance();
        }

        /// <summary>
        /// Every request gets a response carrying its Id; only a Status request also sets OK and
        /// the current feedback text as Description.
        /// </summary>
        private void SZCliente_OnResquest(CLS_ServerZeroClient sender, CLS_ServerZeroClient.Request e)
        {
            try
            {
                var response = new CLS_ServerZeroClient.Response(e.Id);

                if (e.ResquestType == CLS_ServerZeroClient.eRequestType.Status)
                {
                    response.OK = true;
                    response.Description = this.ServerZeroFeedBack;
                }

                sender.SendResponse(response);
            }
            catch (Exception ex)
            {
                // Logged without feedback so that a failed reply does not replace the status text
                // that is being reported.
                Log("SZCliente_OnResquest: " + ex.Message, false);
            }
        }

        /// <summary>
        /// A blank Id is replaced by the fixed identifier below before the client is created.
        /// </summary>
        public void ServerZeroConnect(string Id)
        {
            try
            {
                var info = new CLS_ServerZeroClient.Client_Info()
                {
                    Name = "Aálisis de metadatos",
                    Description = "Proceso para descargar metadatos de facturas.",
                    Module = "AuditaNet",
                    Id = string.IsNullOrWhiteSpace(Id) ? "b9f2ea22-3cac-44ec-915d-421b6c28981c" : Id,
                    Monitorable = false
                };

                SZCliente = new CLS_ServerZeroClient(info);
                // The handler is attached before Connect, so requests that arrive as soon as the
                // connection opens are already handled.
                SZCliente.OnResquest += SZCliente_OnResquest;
                // Host and port come from the SATProcessCore settings; a failure to connect is
                // only logged, and the send can still run without the client.
                SZCliente.Connect(SATProcessCore.Properties.Settings.Default.ServerZeroHostName, SATProcessCore.Properties.Settings.Default.ServerZeroPort, 1000);
            }
            catch(Exception ex)
            {
                Log("ServerZeroConnect: " + ex.Message, false);
            }
        }

        /// <summary>
        /// Any error while disconnecting is ignored.
        /// </summary>
        public void ServerZeroDisconnect()
        {
            try
            {
                if (this.SZCliente != null) this.SZCliente.Disconnect();
            }
            catch { }
        }

        public void EnviarSolicitud()
        {
            try
            {
                // Logged without feedback so that the separator banner is written to the file but
                // never reported as the status.
                Log("===|INICIA ENVIO DE SOLICITUD DE DESCARGA DE CFDI'S|==================================================================================================", false);

                Log("Cargando datos de la empresa...");
                this.CompanyInfo = this.CompanyBAL.GetCompaniaInfo();
                // A missing company stops the run at once; the outer catch logs it and throws it
                // again.
                if (this.CompanyInfo == null) throw new Exception("Falta configurar los datos de la empresa");

                Log("Cargando configuración general...");
                CLS_GeneralConfig_BAL _BAL = new SATProcessCore.BusinessLayer.CLS_GeneralConfig_BAL("");
                this.GeneralConfigInfo = _BAL.GetGeneralConfigInfo();
                // An Id of zero or less is taken to mean the configuration was never saved.
                if (this.GeneralConfigInfo == null || this.GeneralConfigInfo.Id <= 0) throw new Exception("Falta guardar la configuración general");

                // Any other Tipo leaves both RFCs empty, and IsFormValid then rejects the request.
                if (this.Tipo == Tipo.Expedidos) this.RFCEmisor = this.CompanyInfo.Rfc;
                else if (this.Tipo == Tipo.Recibidos) this.RFCReceptor = this.CompanyInfo.Rfc;

                // Example: with 3, FechaInicial is three days before today and FechaFinal is
                // yesterday; with SoloUltimoDia both become that same day three days back.
                if (this.DiasAnterioresAyer > 0)
                {
                    this.FechaInicial = DateTime.Today.AddDays(-DiasAnterioresAyer);
                    if (this.SoloUltimoDia) this.FechaFinal = this.FechaInicial;
                    else this.FechaFinal = DateTime.Today.AddDays(-1);
                }

                Log("Validando datos ingresados...");

                // Both checks throw on failure rather than return false, so a rejected form or
                // range goes straight to the outer catch.
                if (this.IsFormValid() && this.IsRankValid())
                {                     
                    CLS_Solicitud_BAL _SolicitudBAL = new CLS_Solicitud_BAL("");

                    // FechaFinal is pushed to the last second of its day: midnight on a day D
                    // becomes D 23:59:59, so the whole final day is covered. The FechaFinal
                    // property itself is left unchanged.
                    var SATWSSolicitudInfo = new CLS_SolicitudInfo()
                    {

                        FechaSolicitud = DateTime.Now,
                        FechaInicial = this.FechaInicial,
                        FechaFinal = this.FechaFinal.AddDays(1).AddSeconds(-1),
                        RFCSolicitante = this.CompanyInfo.Rfc,
                        RFCEmisor = this.RFCEmisor,
                        RFCReceptor = this.RFCReceptor,
                        TipoSolicitud = "CFDI",

                        EstatusAuditaNET = SolicitudSAT.Status.Nueva,

                        ImportClients = this.GeneralConfigInfo.AutoImmportClient,
                        ImportEmployes = this.GeneralConfigInfo.AutoImmportTrabajador,
                        ImportProducts = this.GeneralConfigInfo.AutoImmportProduct,
                        ImportSuppliers = this.GeneralConfigInfo.AutoImmportSupplier,
                        ImportEmployesProduct = this.GeneralConfigInfo.AutoImportTrabajadorProduct,
                        ImportSuplierProduct = this.GeneralConfigInfo.AutoImportSupplierProduct,
                        Overwrite = this.Sobreescribir,
                        KeepFiles = this.MantenerXML,
                        VerReporte = this.GeneralConfigInfo.VisualizarInmediatamente
                    };

                    Log(string.Format("Solicitud: {{FechaInicial: {0}, FechaFinal: {1}, RFCSolicitante: {2}, TipoComprobante: {3}}}", 
                        SATWSSolicitudInfo.FechaInicial.ToString("yyyy-MM-dd HH:mm:ss"),
                        SATWSSolicitudInfo.FechaFinal.ToString("yyyy-MM-dd HH:mm:ss"),
                        SATWSSolicitudInfo.RFCSolicitante,
                        this.Tipo.ToString()));

                    CLS_SatCfdiDiario_BAL _DiarioBAL = new SATProcessCore.BusinessLayer.SATWSProcess.CLS_SatCfdiDiario_BAL("");
                    // Looks up daily records in the range for this Tipo; the result is only used
                    // for the notice below and does not block the send.
                    var rankDias = _DiarioBAL.GetEntityObjectByRankStatus(SATWSSolicitudInfo.FechaInicial, SATWSSolicitudInfo.FechaFinal, (int)this.Tipo);
                    if(rankDias.Count > 0) Log("Algunas fechas se encuentran inmersas en solicitudes previas...");

                    int Id = 0;
                    string Estatus = string.Empty;
                    string IdSolicitudSAT = string.Empty;

                    Log("Verificando existencia de solicitud en base de datos local...");
                    bool datosNoExistentes = true;
                    // Zero means no local match, and only then is the central server asked.
                    Id = _SolicitudBAL.SolicitudExist(SATWSSolicitudInfo);

                    Log("Verificando existencia de solicitud en base de datos central...");
                    if (Id == 0)
                    {
                        datosNoExistentes = !this.ExistRequestOnServer(SATWSSolicitudInfo, ref Id, ref Estatus, ref IdSolicitudSAT);
                    }
                    else
                    {
                        datosNoExistentes = false;

                        // A local match supplies the SAT request Id and the status text that
                        // decides which message is shown below.
                        var _SATWSSolicitudInfo = _SolicitudBAL.GetEntityObject(Id);
                        IdSolicitudSAT = _SATWSSolicitudInfo.IdSolicitud;
                        Estatus = CLS_Solicitud_BAL.GetEstatusEquivalent(_SATWSSolicitudInfo.EstatusAuditaNET);                        
                    }

                    // An existing request always stops the run: the message goes to
                    // ServerZeroResult and the method returns without sending, though the finally
                    // block still writes the closing banner.
                    if (!datosNoExistentes)
                    {
                        try
                        {
                            // Aceptada means the earlier request is still being processed; any
                            // other status is reported as a repeated request with its SAT Id.
                            if (Estatus == "Aceptada")
                            {
                                throw new Exception("Debe esperar a que la solicitud termine de procesarse, y se descarguen los paquetes.");
                            }
                            else
                            {
                                throw new Exception(string.Format("Ya se ha solicitado previamente esta descarga [IdSolicitud = {0}], no se pueden enviar nuevamente los mismos parámetros.", IdSolicitudSAT));
                            }
                        }
                        catch (Exception ex)
                        {
                            ServerZeroResult = ex.Message;
                            return;
                        }
                    }

                    Log("Enviando solicitud al SAT...");
                    var _certificateBAL = new SATProcessCore.BusinessLayer.CLS_Certificate_BAL();
                    // The certificate is read through the system connection string for the
                    // request's ProjectId.
                    var SATWSPeticionesBAL = new CLS_SATWS_Peticiones(
                        _certificateBAL.GetByConnection(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString, SATWSSolicitudInfo.ProjectId));
                    // Returns an error text, empty on success; on success the call fills
                    // IdSolicitud, CodEstatus and Mensaje on the request object, which are logged
                    // next.
                    string errorResult = SATWSPeticionesBAL.SendRequestWSSAT(
                        SATWSSolicitudInfo,
                        ConnectorSATCore.Requester.TipoDescargaMasivaTerceros.CFDI,
                        ConnectorSATCore.EntityObjects.Enumeradores.Estado_Comprobante.Vigente,
                        ConnectorSATCore.EntityObjects.Enumeradores.Complemento.NDA);

                    // A send error goes to the outer catch, which logs it and throws a new
                    // exception that carries only the message.
                    if (!string.IsNullOrEmpty(errorResult)) throw new Exception(errorResult);

                    try
                    {
                        Log(string.Format("Respuesta: {{Id: {0}, CodEstatus: {1}, Mensaje: {2}}}", SATWSSolicitudInfo.IdSolicitud, SATWSSolicitudInfo.CodEstatus, SATWSSolicitudInfo.Mensaje));

                        // Only code 5000 is saved; any other code ends the run through
                        // ServerZeroResult and saves nothing.
                        if (SATWSSolicitudInfo.CodEstatus == "5000")
                        {
                            SATWSSolicitudInfo.EstatusAuditaNET = SolicitudSAT.Status.Aceptada;

                            Log("Guardando solicitud localmente...");
                            // The local save runs first and its returned Id is stored on the
                            // request before the daily records are updated from it.
                            SATWSSolicitudInfo.Id = _SolicitudBAL.Save(SATWSSolicitudInfo);

                            CLS_SatCfdiDiario_BAL _SatCfdiDiarioBAL = new SATProcessCore.BusinessLayer.SATWSProcess.CLS_SatCfdiDiario_BAL("");
                            _SatCfdiDiarioBAL.ActualizarPorSolicitud(SATWSSolicitudInfo);

                            Log("Guardando solicitud centralizadamente...");
                            // The central save runs last, so if it fails the local record and the
                            // daily updates are already in place when the error is reported.
                            if (this.SaveRequestOnServer(SATWSSolicitudInfo) <= 0)
                              throw new Exception(
                                "La información de la solicitud no se pudo guardar en el Servidor. Contacte soporte técnico para más información.");
                        }
                        else
                        {
                            throw new Exception(
                              "Al no ser una solicitud aceptada, no se guardará el registro, ni continuará el proceso. Contacte soporte técnico para más información.");
                        }
                    }
                    catch (Exception ex)
                    {
                        ServerZeroResult = ex.Message;
                        return;
                    }
                }

                // ServerZeroResult can be set here without an earlier return, such as by the
                // warning from IsRankValid, so a sent request is logged together with that text.
                if (string.IsNullOrWhiteSpace(ServerZeroResult)) Log("Solicitud enviada correctamente");
                else Log("La solicitud fué enviada pero ocurrió el siguiente conflicto: " + ServerZeroResult);
            }
            catch (Exception ex)
            {
                Log(ex.Message);
                // The rethrown exception keeps only the message of the original.
                throw new Exception(ex.Message);
            }
            finally
            {
                Log("===|FINALIZA ENVIO DE SOLICITUD DE DESCARGA DE CFDI'S|================================================================================================" + Environment.NewLine, false);
            }
        }

        /// <summary>
        /// Asks the central server for a request with the same dates, RFCs and type, and on a match
        /// fills the three ref values and returns true.
        /// </summary>
        private bool ExistRequestOnServer(CLS_SolicitudInfo SATWSSolicitudInfo, ref int Id, ref string Estatus, ref string IdSolicitudSAT)
        {
            try
            {
                Dictionary<string, string> Values = new Dictionary<string, string>();
                // Hours are written without a leading zero here, unlike the format used in the
                // log.
                Values.Add("InitialDate", SATWSSolicitudInfo.FechaInicial.ToString("yyyy-MM-dd H:mm:ss"));
                Values.Add("FinalDate", SATWSSolicitudInfo.FechaFinal.ToString("yyyy-MM-dd H:mm:ss"));
                Values.Add("RFCRequest", SATWSSolicitudInfo.RFCSolicitante);
                Values.Add("RFCSender", SATWSSolicitudInfo.RFCEmisor);
                Values.Add("RFCReceiver", SATWSSolicitudInfo.RFCReceptor);
                Values.Add("RequestType", SATWSSolicitudInfo.TipoSolicitud);

                CLS_RequestService _RequestServiceXML = new CLS_RequestService(this.permission.GetProjectById(SATWSSolicitudInfo.ProjectId, "").EstuderConnectionString);
                XDocument Request = _RequestServiceXML.CreateXML_Call("Solicitud", Values, SATWSSolicitudInfo.ProjectId);
                XDocument Answer = _RequestServiceXML.GetRequestSAT(Request);
                string ValueId = _RequestServiceXML.GetValueAttrib(Answer, "Response", "Answer", "Result", "Value");
                _RequestServiceXML.GetValueAttrib(Answer, "Response", "Answer", "Result", "Message");
                string Comments = _RequestServiceXML.GetValueAttrib(Answer, "Response", "Answer", "Result", "Comments");

                // Any text in Comments is treated as a server error and thrown to the caller.
                if (!String.IsNullOrEmpty(Comments)) throw new Exception(Comments);
                // Convert.ToInt32 gives 0 for a null value and throws for text that is not a
                // number, so a missing Value reads as no match.
                if (Convert.ToInt32(ValueId) > 0)
                {
                    Id = Convert.ToInt32(ValueId);
                    // Status and SAT Id are read from the answer's Entity element only after a
                    // positive Id is found.
                    Estatus = _RequestServiceXML.GetValueAttrib(Answer, "Response", "Entities", "Entity", "StatusSAT");
                    IdSolicitudSAT = _RequestServiceXML.GetValueAttrib(Answer, "Response", "Entities", "Entity", "IdRequestSAT");
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Records the accepted request on the central server with the same keys as the lookup,
        /// plus the SAT Id, a fixed Aceptada status and Id 0, and returns the Id the server
        /// assigns.
        /// </summary>
        private int SaveRequestOnServer(CLS_SolicitudInfo SATWSSolicitudInfo)
        {
            try
            {
                Dictionary<string, string> Values = new Dictionary<string, string>();
                Values.Add("InitialDate", SATWSSolicitudInfo.FechaInicial.ToString("yyyy-MM-dd H:mm:ss"));
                Values.Add("FinalDate", SATWSSolicitudInfo.FechaFinal.ToString("yyyy-MM-dd H:mm:ss"));
                Values.Add("RFCRequest", SATWSSolicitudInfo.RFCSolicitante);
                Values.Add("RFCSender", SATWSSolicitudInfo.RFCEmisor);
                Values.Add("RFCReceiver", SATWSSolicitudInfo.RFCReceptor);
                Values.Add("RequestType", SATWSSolicitudInfo.TipoSolicitud);
                Values.Add("IdRequestSAT", SATWSSolicitudInfo.IdSolicitud);
                Values.Add("StatusSAT", "Aceptada");
                Values.Add("Id", "0");

                CLS_RequestService _RequestServiceXML = new CLS_RequestService(this.permission.GetProjectById(SATWSSolicitudInfo.ProjectId, "").EstuderConnectionString);
                XDocument Request = _RequestServiceXML.CreateXML_Call("Solicitud", Values, SATWSSolicitudInfo.ProjectId);
                XDocument Answer = _RequestServiceXML.SaveRequestSAT(Request);
                string ValueId = _RequestServiceXML.GetValueAttrib(Answer, "Response", "Answer", "Result", "Value");
                _RequestServiceXML.GetValueAttrib(Answer, "Response", "Answer", "Result", "Message");
                string Comments = _RequestServiceXML.GetValueAttrib(Answer, "Response", "Answer", "Result", "Comments");

                // Comments text is thrown and then caught just below, so it ends as the -1 result.
                if (!String.IsNullOrEmpty(Comments)) throw new Exception(Comments);

                return Convert.ToInt32(ValueId);
            }
            catch (Exception)
            {
            }
            // Reached on any failure; the caller treats a result of zero or less as a save
            // failure.
            return -1;
        }

        /// <summary>
        /// Each check below can overwrite Mensaje, so when several fail only the last one's message
        /// is logged and thrown; an invalid Tipo, for example, reports the type message even if the
        /// RFCs are also empty.
        /// </summary>
        private bool IsFormValid()
        {
            string Mensaje = string.Empty;

            if (string.IsNullOrEmpty(this.FechaInicial.ToString())) Mensaje = "Falta capturar la fecha inicial.";
            if (string.IsNullOrEmpty(this.FechaFinal.ToString())) Mensaje = "Falta capturar la fecha final.";
            if (DateTime.Compare(this.FechaInicial, this.FechaFinal) > 0) Mensaje = "La fecha inicial debe ser menor a la final.";
            // Fails when neither RFC equals the company RFC, which happens when Tipo set neither
            // of them.
            if (this.RFCEmisor != this.CompanyInfo.Rfc && this.RFCReceptor != this.CompanyInfo.Rfc) Mensaje = "Al menos un RFC especificado debe corresponder a la empresa.";
            if (string.IsNullOrEmpty(this.RFCEmisor) && string.IsNullOrEmpty(this.RFCReceptor)) Mensaje = "Falta capturar el RFC de Emisor o RFC Receptor (al menos debe especificar uno).";
            // Accepts only values from Expedidos up to Recibidos in the enum's numeric order.
            if ((int)this.Tipo < (int)CLS_SatCfdiDiarioInfo.Tipo.Expedidos || (int)this.Tipo > (int)CLS_SatCfdiDiarioInfo.Tipo.Recibidos) Mensaje = "El tipo de comprobante no es válido: 0-Emisor, 1-Receptor.";

            if (!string.IsNullOrEmpty(Mensaje))
            {
                Log(Mensaje);
                throw new Exception(Mensaje);
            }

            return true;
        }

        /// <summary>
        /// Runs only when ForceAnalysis is on; otherwise every range passes. It needs a stored
        /// daily record for each day in the range, as sent or received to match the RFCs, and
        /// limits the total count of documents.
        /// </summary>
        private bool IsRankValid()
        {
            if (!this.GeneralConfigInfo.ForceAnalysis) return true;

            CLS_SatCfdiDiario_BAL _DiarioBAL = new SATProcessCore.BusinessLayer.SATWSProcess.CLS_SatCfdiDiario_BAL("");

            // Uses the FechaFinal property, not the end-of-day value built for the request.
            var daysRange = CLS_SatCfdiDiario_BAL.GetDaysFromRank(this.FechaInicial, this.FechaFinal);
            var itemsFromDb = _DiarioBAL.GetEntityObjectByRank(this.FechaInicial, this.FechaFinal);

            var ErrMessage = string.Empty;
            string Mensaje500 = "";
            int ExistsCount = 0;
            // True when the company is the sender, which selects the Expedidos daily records;
            // otherwise the Recibidos records are used.
            bool IsInvoice = this.CompanyInfo.Rfc == this.RFCEmisor;
            foreach (var iDay in daysRange)
            {
                // Days are matched by the yyyy-MM-dd text, so the time part on either side is
                // ignored.
                var exists = itemsFromDb.Find(x => x.TipoComprobante == (IsInvoice ? Tipo.Expedidos : Tipo.Recibidos) & x.Fecha.ToString("yyyy-MM-dd") == iDay.Fecha.ToString("yyyy-MM-dd"));
                if (exists != null)
                {
                    ExistsCount += exists.Cantidad;
                    // Days flagged MasQuinientos still count, but are collected into a
                    // comma-separated warning because their count may not be exact.
                    if (exists.MasQuinientos) Mensaje500 += string.IsNullOrEmpty(Mensaje500) ? iDay.Fecha.ToString("yyyy-MM-dd") : string.Format(",{0}", iDay.Fecha.ToString("yyyy-MM-dd"));
                }
                else
                {
                    // Days with no matching record are collected into a comma-separated list, such
                    // as 2 missing days giving both dates joined by a comma.
                    ErrMessage += string.IsNullOrEmpty(ErrMessage) ? iDay.Fecha.ToString("yyyy-MM-dd") : string.Format(",{0}", iDay.Fecha.ToString("yyyy-MM-dd"));
                }
            }

            // Any day that was not analysed stops the send before the total count is checked.
            if (!string.IsNullOrWhiteSpace(ErrMessage))
            {
                ErrMessage = "No puede continuar. Los siguientes días no han sido analizados previamente: " + ErrMessage + ". Se requiere ejecutar el proceso de análisis.";
                throw new Exception(ErrMessage);
            }
            
            // The warning is set on ServerZeroResult but does not stop the run; it appears in the
            // final log message.
            if (!string.IsNullOrEmpty(Mensaje500))
                ServerZeroResult = string.Format("ADVERTENCIA. Fechas encontradas con más de 500 en un segundo: {0}. No se pudo determinar con exactidud la cantidad de comprobantes.", Mensaje500);
            
            // Example: two days with 120,000 documents each add up to 240,000, which is over the
            // 200,000 limit, so the request is rejected.
            if(ExistsCount > 200000)
            {
                ErrMessage = "No puede continuar.\nNo se puede realizar esta solicitud con este rango, porque regresará más de 200,000 comprobantes. \nIntente buscar por rangos menores.";
            }
            
            if(!string.IsNullOrWhiteSpace(ErrMessage)) throw new Exception(ErrMessage);

            return true;
        }

        /// <summary>
        /// Logs with feedback enabled, so the message also becomes the status returned to the
        /// ServerZero client.
        /// </summary>
        private void Log(string msg)
        {
            this.Log(msg, true);
        }

        private void Log(string msg, bool IsFeedBack)
        {
            try
            {
                if (IsFeedBack)
                {
                    this.ServerZeroFeedBack = msg.Trim();
                }

                // The folder is created on first use; errors here, such as a null ExecutionPath,
                // are caught and only written to the console.
                string LogPath = Path.Combine(this.ExecutionPath, "SATProcessTMP");
                if (!Directory.Exists(LogPath)) Directory.CreateDirectory(LogPath);

                // One file per day, named with today's yyyyMMdd date, so each run's lines are
                // appended to that day's file.
                string LogFile = Path.Combine(LogPath, string.Format("LOG_ANCM_{0}.txt", DateTime.Now.ToString("yyyyMMdd")));

                string Txt = string.Format("{0} - {1}{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff"), msg, Environment.NewLine);

                File.AppendAllText(LogFile, Txt);
            }
            catch (Exception ex)
            {
                Console.WriteLine("LOG: " + ex.Message);
            }
        }

    }

  
}
