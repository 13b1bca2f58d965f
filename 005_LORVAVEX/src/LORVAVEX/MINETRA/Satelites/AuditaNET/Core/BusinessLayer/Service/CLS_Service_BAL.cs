/*
 * Registers the AuditaNet service with the monitoring server and answers its status requests, with
 * no configuration or monitor of its own. Start connects using the static host, port and alias and
 * creates a fresh cancellation source; Stop disconnects and cancels it. Connection and
 * disconnection failures are written to the console and not rethrown.
 */
using LORVAVEX.PROCNASA.BusinessLayer;
using System;
using System.Reflection;
using static LORVAVEX.PROCNASA.BusinessLayer.CLS_ServerZeroClient;
using ServerZeroCore.EntityObjects;
using ServerZeroCore.Global;
using System.Threading;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    public class CLS_Service_BAL
    {
        #region Propiedades
        public static String UserLogin { get; set; }
        public static String UserPassword { get; set; }
        public static String ServiceAlias { get; set; }
        public static String ServerZeroHostName { get; set; }
        /// <summary>
        /// Start connects only when this is above 0 and ServerZeroHostName is not blank; otherwise
        /// it leaves any earlier client in place.
        /// </summary>
        public static int ServerZeroPort { get; set; }
        #endregion

        #region Atributos

        private CancellationTokenSource MonitoringTokenSource;
        private CLS_ServerZeroClient SZClient;
        #endregion

        #region Constructor
        public CLS_Service_BAL()
        {

        }

        #endregion

        #region Metodos
        /// <summary>
        /// A Status request gets OK and a running message. Other request types get the response as
        /// created, carrying the request's Id.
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
            ServerZeroConnect();

            if (MonitoringTokenSource != null)
                MonitoringTokenSource.Dispose();
            // Recreated on each Start; Stop cancels, disposes and clears it.
            MonitoringTokenSource = new CancellationTokenSource();
        }


        public void Stop()
        {

            ServerZeroDisconnect();

            if (MonitoringTokenSource != null)
            {
                MonitoringTokenSource.Cancel();
                MonitoringTokenSource.Dispose();
                MonitoringTokenSource = null;
            }

        }


        private void ServerZeroConnect()
        {
            try
            {
                // Example: port 0 or a blank host skips the whole block, so no client is created,
                // and Stop's Disconnect call then fails into its catch.
                if (ServerZeroPort > 0 && !String.IsNullOrWhiteSpace(ServerZeroHostName))
                {
                    CLS_ServerZeroClient.Client_Info clientInfo = new CLS_ServerZeroClient.Client_Info()
                    {
                        Id = "7797260f-a237-42dd-af45-9715005f1a11",
                        Module = "AuditaNet",
                        Name = "AuditaNetService",
                        Alias = ServiceAlias,
                        Description = "Servicio de AuditaNet para el monitoreo de solicitudes.",
                        Monitorable = true
                    };

                    // A client from an earlier Start is disconnected before it is replaced.
                    SZClient?.Disconnect();
                    SZClient = new CLS_ServerZeroClient(clientInfo);
                    SZClient.OnResquest += SZClient_OnResquest;
                    // The last argument is the time, in milliseconds, that Connect waits for the
                    // connection to open.
                    SZClient.Connect(ServerZeroHostName, ServerZeroPort, 1000);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("ServerZeroConnect: " + ex.Message);
            }
        }

        private void ServerZeroDisconnect()
        {
            try
            {
                // With no client, the NullReferenceException is caught here and printed.
                SZClient.Disconnect();
            }
            catch (Exception ex)
            {
                Console.WriteLine("ServerZeroDisconnect: " + ex.Message);
            }
        }
        #endregion
    }
}
