/*
 * Deletes downloaded receipt files for a date range. ExecuteDepuracion queries the stored
 * downloads of one type, removes the folder of each zip path and reports progress through a
 * background callback. Every Log call appends to a daily file under ExecutionPath. Calls that
 * count as feedback also become the status text returned to the monitoring client.
 * ServerZeroConnect links the run to the monitoring server so that status text can be read, and
 * ServerZeroDisconnect ends the link. ValidarForm checks the inputs before a run.
 */
using ImportCFDI.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.BusinessLayer.Enumeradores;
using LORVAVEX.PROCNASA.Global;
using ReaderCFDI.BusinessLayer;
using SATDownloaderCore.BusinessLayer;
using SATDownloaderCore.Classes;
using SATDownloaderCore.DataLayer;
using SATDownloaderCore.VOL;
using SATProcessCore.Global;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.BusinessLayer.SATWSProcess;
using SATProcessCore.DataLayer.Permissions;
using SATProcessCore.Properties;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ServerZeroCore.EntityObjects;

namespace SATProcessCore.BusinessLayer.SATWSProcess
{
    public class CLS_DepuracionComprobantesBAL
    {
        #region enum

        /// <summary>
        /// The member name, not its number, is sent to the download query; for example, Ambos
        /// passes "Ambos".
        /// </summary>
        public enum TipoSolicitud
        {
            Metadatos, XML, Ambos
        }
        #endregion enum

        #region Propiedades

        public DateTime FechaInicial { get; set; }
        public DateTime FechaFinal { get; set; }
        public TipoSolicitud TipoComprobante { get; set; }
        public String Empresa { get; set; }
        public String ConnectionString { get; set; }
        public String ExecutionPath { get; set; }
        public String ServerZeroResult { get; set; }
        public int IdProject { get; set; }
        /// <summary>
        /// ValidarForm rejects a value of 0 or less.
        /// </summary>
        public int CantidadEmpresas { get; set; }

        #endregion Propiedades

        #region Atributos
        private CLS_Solicitud_BAL SolicitudBAL;
        private CLS_SolicitudUsuario_BAL SolicitudUsuarioBAL;
        private CLS_BackgroundCallBack CallBack;
        private IPermissions PermissionInstance;
        private CLS_ServerZeroClient SZClient;
        /// <summary>
        /// Last feedback message written by Log. It is returned as the Description of status
        /// replies and stays null until the first feedback Log.
        /// </summary>
        private String ServerZeroFeedBack;


        #endregion Atributos

        #region Constructor
        /// <summary>
        /// This constructor also creates SolicitudUsuarioBAL and keeps the given callback. The
        /// other constructor leaves both null, and ExecuteDepuracion then creates a callback
        /// itself.
        /// </summary>
        public CLS_DepuracionComprobantesBAL(CLS_BackgroundCallBack _CallBack)
        {
            SolicitudUsuarioBAL = new CLS_SolicitudUsuario_BAL("");
            CallBack = _CallBack;
            PermissionInstance = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance();
        }

        public CLS_DepuracionComprobantesBAL()
        {
            PermissionInstance = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance();
        }
        #endregion Constructor

        #region Metodos



        /// <summary>
        /// Throws with a user message on the first failed check and returns an empty string
        /// otherwise. Dates are compared by day only, so a start later in the same day as the end
        /// still passes.
        /// </summary>
        public string ValidarForm()
        {
            if (FechaInicial.Date > FechaFinal.Date)
                throw new Exception("La fecha inicial no puede ser mayor a la fecha final");
            if (CantidadEmpresas <= 0)
                throw new Exception("Por favor seleccione una empresa para continuar");


            return String.Empty;
        }


        public void ExecuteDepuracion(String nameEmpresa = "")
        {
            try
            {
                Log("==================================[DEPURACION INICIADO]==================================", false);

                Log(string.Format("Fecha inicial: {0} || Fecha Final: {1}", FechaInicial, FechaFinal));
                Log(string.Format("TipoSolicitud: {0}", TipoComprobante));

                String TipoComprobanteCatalog = Enum.GetName(typeof(TipoSolicitud), TipoComprobante);
                if (CallBack == null)
                    CallBack = new CLS_BackgroundCallBack();

                // An explicit ConnectionString wins. Only when it is blank is it read from project
                // IdProject through the permissions instance.
                if (string.IsNullOrWhiteSpace(ConnectionString))
                    ConnectionString = PermissionInstance.GetProjectById(IdProject, "").EbookConnectionString;

                Log("ConnectionString: " + (string.IsNullOrWhiteSpace(ConnectionString) ? "no encontrada" : "obtenida"));
                if (string.IsNullOrWhiteSpace(ConnectionString))
                    throw new Exception("No se encontro la cadena de conexion correspondiente");

                SolicitudBAL = new CLS_Solicitud_BAL(ConnectionString);

                // The dates and the type name go to the query, which decides which rows match.
                DataTable data = SolicitudBAL.GetDescargasBySolicitudSAT(FechaInicial,FechaFinal, TipoComprobanteCatalog);

                if (data != null && data.Rows.Count > 0)
                {
                    int rowMetadata = 1;
                    foreach (DataRow row in data.Rows)
                    {
                        Log($"Eliminando archivos: {rowMetadata} de {data.Rows.Count}");
                        CallBack.FireEvent(new CLS_BackgroundResponseInfo() { StepCustom = "SHOWLOADING", MssgGral = "Espere un momento", MssgDet = $"[{nameEmpresa}]: Eliminando {rowMetadata} de {data.Rows.Count}" });

                        // Each row waits 50 seconds before its folder is deleted, so 10 rows take
                        // more than 8 minutes.
                        Thread.Sleep(50000);
                        String ruta = row["RutaZip"].ToString();
                        // A blank path, or a folder that no longer exists, is skipped, so repeated
                        // runs over the same rows do not fail.
                        if (!string.IsNullOrWhiteSpace(ruta))
                        {
                            String directory = Path.GetDirectoryName(ruta);
                            if (!string.IsNullOrWhiteSpace(directory) && Directory.Exists(directory))
                            {
                                // Deletes the whole folder that contains the zip, recursively,
                                // including any other files in it.
                                Directory.Delete(directory, true);
                            }
                        }
                        rowMetadata++;
                    }

                    // These messages are logged only when at least one row was found. With no
                    // rows, the method ends after the connection-string message.
                    Log("Archivo de metadatos eliminado");

                    Log("==================================[DEPURACION COMPROBANTE TERMINADO]==================================", false);
                }

            }
            catch (Exception ex)
            {
                Log("Sucedio un error por el siguiente motivo: " + ex.Message);

                // Rethrown with the message only, after it was logged and set as feedback.
                throw new Exception(ex.Message);
            }
        }



        #endregion Metodos

        /// <summary>
        /// Registers this run as a non-monitorable client; a blank Id falls back to a fixed id.
        /// Host and port come from the application settings, and failures are rethrown with a
        /// ServerZeroConnect prefix.
        /// </summary>
        public void ServerZeroConnect(String Id)
        {
            try
            {
                CLS_ServerZeroClient.Client_Info clientInfo = new CLS_ServerZeroClient.Client_Info()
                {
                    Name = "Depuracion de comprobantes [Metadatos o CFDI].",
                    Description = "Proceso que permite realizar una depuracion de comprobantes descargados.",
                    Module = "AuditaNet",
                    Id = (string.IsNullOrWhiteSpace(Id)) ? "b9f2ea22-3cac-44ec-915d-421b6c28107s" : Id,
                    Monitorable = false,
                };

                SZClient = new CLS_ServerZeroClient(clientInfo);
                SZClient.OnResquest += SZCliente_OnResquest;
                SZClient.Connect(Settings.Default.ServerZeroHostName, Settings.Default.ServerZeroPort, 1000);
            }
            catch (Exception ex)
            {
                throw new Exception("ServerZeroConnect: " + ex.Message);
            }
        }

        /// <summary>
        /// Does nothing without a client, and any error from Disconnect is discarded.
        /// </summary>
        public void ServerZeroDisconnect()
        {
            try
            {
                if (SZClient != null)
                    SZClient.Disconnect();
            }
            catch
            {
            }
        }
        private void Log(string msg)
        {
            Log(msg, true);
        }

        /// <summary>
        /// The feedback text is set before any file work, so it updates even when writing the file
        /// fails. A null ExecutionPath makes Path.Combine throw, which ends in the console catch.
        /// </summary>
        private void Log(string msg, Boolean IsFeedBack)
        {
            try
            {
                if (IsFeedBack)
                    ServerZeroFeedBack = msg.Trim();

                string path = Path.Combine(ExecutionPath, @"SATProcessTMP");

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                // One file per day, named with the yyyyMMdd date. Each entry starts with a
                // timestamp down to milliseconds.
                string file = Path.Combine(path, string.Format("LOG_ANCD_{0}.txt", DateTime.Now.ToString("yyyyMMdd")));

                string entry = string.Format("{0} - {1}{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff"), msg, Environment.NewLine);
                File.AppendAllText(file, entry);
            }
            catch (Exception ex)
            {
                Console.WriteLine("LOG: " + ex.Message);
            }
        }


        /// <summary>
        /// Status requests are answered with the latest feedback message. Unlike the service
        /// handlers, this one rethrows its errors.
        /// </summary>
        private void SZCliente_OnResquest(CLS_ServerZeroClient sender, CLS_ServerZeroClient.Request e)
        {
            try
            {
                CLS_ServerZeroClient.Response Response = new CLS_ServerZeroClient.Response(e.Id);

                if (e.ResquestType == CLS_ServerZeroClient.eRequestType.Status)
                {
                    Response.OK = true;
                    Response.Description = ServerZeroFeedBack;
                }

                sender.SendResponse(Response);
            }
            catch (Exception ex)
            {
                throw new Exception("SZCliente_OnResquest: " + ex.Message);
            }
        }

    }
}
