/*
 * Sets up the service process. The constructor reads the shared configuration and creates the
 * request monitor. LoadUser or LoadUserDbMinetra turns the configured initials into a login and
 * password held in static properties. Start fills the connection strings, connects to the
 * monitoring server and starts the monitor. Stop disconnects, cancels the token source and stops
 * the monitor. Much of the state is static or global (GLOBAL.CONFIG, GLOBAL.gUsuario, the user
 * properties), so it is shared by every instance in the process.
 */
using System;
using System.Threading;
using LORVAVEX.PROCNASA.BusinessLayer;
using static LORVAVEX.PROCNASA.BusinessLayer.CLS_ServerZeroClient;
using LORVAVEX.MINETRA.CoreFoundation.Corp.BusinessLayer;
using LORVAVEX.PROCNASA.Classes;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.BusinessLayer.Enumeradores;
using SATProcessCore.Global;
using System.ServiceProcess;
using static LogWriter.CLS_LogWriter_BAL;
using ServerZeroCore.EntityObjects;
using System.ServiceModel;
using Funciones = SATProcessCore.Global.Funciones;
#pragma warning disable S1104
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    /// <summary>
    /// Starts the service: it loads the configuration, connects to the monitoring server and runs
    /// the request monitor. The user must be loaded, with LoadUser or LoadUserDbMinetra, for later
    /// steps to have credentials.
    /// </summary>
    public class CLS_RequestManager 
    {
        #region Propiedades
        /// <summary>
        /// Holds the configured initials until a LoadUser method runs, then the user's login.
        /// </summary>
        public static String UserLogin { get; set; }
        public static String UserInitials { get; set; }
        public static String UserPassword { get; set; }
        public static String ServiceAlias { get; set; }
        public static String ServerZeroHostName { get; set; }
        /// <summary>
        /// A connection to the monitoring server is attempted only when this is above 0 and
        /// ServerZeroHostName is not blank.
        /// </summary>
        public static int ServerZeroPort { get; set; }
        public CLS_SocketServer Socket = GeneralProperties.SocketServer;
        public CLS_ConnectedClient_BAL ConnectedClientBal = CLS_ConnectedClient_BAL.GetInstance();
        public string pathinstaltionService { get; set; }
        public int AuditaNetPort { get; set; }
        #endregion

        #region Atributos

        private CancellationTokenSource _MonitoringTokenSource;
        private CLS_MonitorSolicitudesSat_BAL _Monitor;
        private CLS_ServerZeroClient SZClient;
        public CLS_SocketServer ServerAuditaNet;
        #endregion




        #region Constructor
        public CLS_RequestManager()
        {

                // The configuration is read once here, so it is in place before Start.
                LORVAVEX.PROCNASA.GLOBAL.CONFIG = new LORVAVEX.PROCNASA.BusinessLayer.CLS_Config99("Lorvavex", AppDomain.CurrentDomain.BaseDirectory);
                LORVAVEX.PROCNASA.GLOBAL.CONFIG.LoadXMLSchema();
                LORVAVEX.PROCNASA.GLOBAL.CONFIG.Read();



            _Monitor = new CLS_MonitorSolicitudesSat_BAL();
        }

        #endregion


        #region Metodos
       
        /// <summary>
        /// Answers requests from the monitoring server. A Status request gets OK with a running
        /// message; any other type is answered with the Response as created, carrying the request's
        /// Id. Errors go to the console only.
        /// </summary>
        private void SZClient_OnResquest(CLS_ServerZeroClient sender, CLS_ServerZeroClient.Request e)
        {
            try
            {
                Response Response = new Response(e.Id);

                if (e.ResquestType == CLS_ServerZeroClient.eRequestType.Status)
                {
                    Response.OK = true;
                    Response.Description = "Servicio en ejecución";
                }

                sender.SendResponse(Response);
            }
            catch (Exception ex)
            {
                Console.WriteLine("SZClient_OnResquest: " + ex.Message);
            }
        }
        public void Start()
        {
           
            
                string DirectoryApp = AppDomain.CurrentDomain.BaseDirectory;
                Funciones.Log("Start... ", "inicio de servicio");
                if (LORVAVEX.PROCNASA.GLOBAL.CONFIG != null || String.IsNullOrEmpty(LORVAVEX.PROCNASA.GLOBAL.CONFIG.DbSystem))
                {
                Funciones.Log("cargando conexion... ", "inicio de servicio");

                // The configuration is read again from the base directory, this time without
                // LoadXMLSchema, and its connection strings are copied into the CONN_STRING
                // fields.
                LORVAVEX.PROCNASA.GLOBAL.CONFIG = new LORVAVEX.PROCNASA.BusinessLayer.CLS_Config99("Lorvavex", DirectoryApp);
                LORVAVEX.PROCNASA.GLOBAL.CONFIG.Read();
                LORVAVEX.PROCNASA.GLOBAL.CONFIG.CONN_STRING_SIST = LORVAVEX.PROCNASA.GLOBAL.CONFIG.EstuderConnectionString;
                LORVAVEX.PROCNASA.GLOBAL.CONFIG.CONN_STRING_PASS = LORVAVEX.PROCNASA.GLOBAL.CONFIG.PassConnectionString;
                LORVAVEX.PROCNASA.GLOBAL.CONFIG.CONN_STRING_BOOK = LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
                LORVAVEX.PROCNASA.GLOBAL.CONFIG.CLAVE_SISTEMA = "SATProcess";
                Funciones.Log("conexion cargada ", "inicio de servicio");
            }
                // Failures in this call are logged and swallowed, so the monitor starts even
                // without a monitoring server.
                ServerZeroConnect();

            if (_MonitoringTokenSource != null)
                _MonitoringTokenSource.Dispose();
            // The previous source is disposed and replaced on each Start, so repeated Start calls
            // keep a single live source.
            _MonitoringTokenSource = new CancellationTokenSource();
            Funciones.Log("antes del start2... ", "inicio de servicio");
            // The installation path must be set on this object before Start, because it is copied
            // to the monitor only here.
            _Monitor.pathinstaltionService = pathinstaltionService;
            _Monitor.Start();

        }

        public void Stop()
        {

            // If ServerZeroConnect never created a client, Disconnect throws
            // NullReferenceException. That exception is caught and written to the console, and
            // Stop goes on.
            ServerZeroDisconnect();

            if (_MonitoringTokenSource != null)
            {
                _MonitoringTokenSource.Cancel();
                _MonitoringTokenSource.Dispose();
                _MonitoringTokenSource = null;
            }
            _Monitor.Stop();

        }

        private void ServerZeroConnect()
        {
            try
            {
                Funciones.Log("ServerZeroConnect ... ", "inicio de servicio");

                if (ServerZeroPort > 0 && !String.IsNullOrWhiteSpace(ServerZeroHostName))
                {
                    CLS_ServerZeroClient.Client_Info clientInfo = new CLS_ServerZeroClient.Client_Info()
                    {
                        Id = "7797260f-a237-42dd-af45-9715005f1a11",
                        Module = "SATProcess",
                        Name = "SATProcessService",
                        Alias = ServiceAlias,
                        Description = "Servicio de SATProcess para el monitoreo de solicitudes.",
                        Monitorable = true
                    };

                    SZClient = new CLS_ServerZeroClient(clientInfo);
                    SZClient.OnResquest += SZClient_OnResquest;
                    SZClient.Connect(ServerZeroHostName, ServerZeroPort, 1000);
                }
            }
            catch (Exception ex)
            {
                Funciones.Log("ServerZeroConnect catch ... ", "inicio de servicio");

                Console.WriteLine("ServerZeroConnect: " + ex.Message);
            }
        }

        private void ServerZeroDisconnect()
        {
            try
            {
                SZClient.Disconnect();
            }
            catch (Exception ex)
            {
                Console.WriteLine("ServerZeroDisconnect: " + ex.Message);
            }
        }
        /// <summary>
        /// Looks the user up by initials through CLS_User_BAL and replaces UserLogin and
        /// UserPassword with the stored values. A second call uses the login now in UserLogin as
        /// the lookup key, not the initials.
        /// </summary>
        public void LoadUserDbMinetra()
        {
            try
            {
                Funciones.Log("LoadUserDbMinetra... ", "inicio de servicio");

                UserInitials = UserLogin;
                PROCNASA.GLOBAL.gUsuario = CLS_User_BAL.GetUserByInitials(UserLogin);
                if (PROCNASA.GLOBAL.gUsuario == null)
                {
                    // Thrown inside the try, so it reaches callers wrapped as "LoadUserDbMinetra:
                    // ...".
                    throw new Exception("No se encontro el usuario [" + UserLogin + "]. Verifique su configuración y reinicie el servicio.");
                }

                UserLogin = PROCNASA.GLOBAL.gUsuario.Login;
                UserPassword = PROCNASA.GLOBAL.gUsuario.Password;
            }
            catch (Exception ex)
            {
                Funciones.Log($"LoadUserDbMinetra catch userlogin {UserLogin} ... {ex} ", "inicio de servicio");

                throw new Exception("LoadUserDbMinetra: " + ex.Message);
            }
        }
        /// <summary>
        /// Errors are logged and rethrown with a LoadUser prefix, so callers can tell which lookup
        /// failed.
        /// </summary>
        public void LoadUser()
        {
            try
            {
                Funciones.Log("LoadUser... ", "inicio de servicio");

                UserInitials = UserLogin;
                // This differs from LoadUserDbMinetra only in which source the user is looked up
                // from.
                PROCNASA.GLOBAL.gUsuario = CLS_USUARIO.GetUsuaurioByInicialesDbPass(UserLogin);
                if (PROCNASA.GLOBAL.gUsuario == null)
                    throw new Exception("No se encontro el usuario [" + UserLogin + "]. Verifique su configuración y reinicie el servicio.");
               

                UserLogin = PROCNASA.GLOBAL.gUsuario.Login;
                UserPassword = PROCNASA.GLOBAL.gUsuario.Password;
            }
            catch (Exception ex)
            {
                Funciones.Log("LoadUser catch... ", "inicio de servicio");
                throw new Exception("LoadUser: " + ex.Message);
            }
        }
        #endregion


    }
}
