/*
 * Runs the processing service as a console process. It loads the wizard's configuration file, sets
 * the static request-manager values and the socket server, and loads the user from the source the
 * configuration names. It then starts, blocks until SIGINT or SIGTERM, and stops the manager
 * before the socket server. Any failure before the wait is logged, written to standard error and
 * turned into exit code 1.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.Classes;
using Mono.Unix;
using Mono.Unix.Native;
using SATProcessCore.BusinessLayer.Configuration.Service;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.EntityObjects.Configuration.Service;
using SATProcessCore.EntityObjects.Enums;
using SATProcessCore.Global;
using SATProcessCore.Properties;
using System;

namespace SATProcessService
{
    /// <summary>
    /// El anfitrión del servicio: lee la configuración que el asistente escribió en la carpeta del programa, deja
    /// los datos de arranque de CLS_RequestManager y el servidor de sockets, carga al usuario configurado, inicia y
    /// corre hasta recibir Ctrl+C (SIGINT) o SIGTERM; entonces detiene.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            try
            {
                CLS_Configuration_BAL configurationBal = new CLS_Configuration_BAL();
                CLS_Configuration_Info configuration = configurationBal.LoadFromFile();
                if (configuration == null)
                    throw new Exception(string.Format("No se encontró la configuración del servicio {0}. Configure el servicio con el asistente.", configurationBal.FilePath));

                CLS_RequestManager.UserLogin = configuration.MinetraUserInitials;
                // ServiceAlias is the enum member name of the configured service type; a value
                // with no named member gives null.
                CLS_RequestManager.ServiceAlias = Enum.GetName(typeof(eServiceType), configuration.ServiceType);
                CLS_RequestManager.ServerZeroHostName = Settings.Default.ServerZeroHostName;
                CLS_RequestManager.ServerZeroPort = Settings.Default.ServerZeroPort;
                GeneralProperties.SocketServer = new CLS_SocketServer(configuration.Port);

                CLS_RequestManager requestManager = new CLS_RequestManager();
                requestManager.pathinstaltionService = AppDomain.CurrentDomain.BaseDirectory;
                // SourceData is stored as a number and cast to the factory's enum. Only
                // MinetraCorp loads the user from the Minetra database; every other value uses
                // LoadUser.
                if ((CLS_ProjectPermissionFactory_BAL.eSourceData)configuration.SourceData == CLS_ProjectPermissionFactory_BAL.eSourceData.MinetraCorp)
                    requestManager.LoadUserDbMinetra();
                else
                    requestManager.LoadUser();

                // The signal handlers are created before Start, so a Ctrl+C during startup is
                // recorded and WaitAny returns at once, instead of the default action ending the
                // process.
                UnixSignal[] signals = { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) };
                requestManager.Start();
                Funciones.Log(string.Format("Servicio en ejecución como {0} (puerto {1}); Ctrl+C lo detiene.", CLS_RequestManager.ServiceAlias, configuration.Port), "SATProcessService");

                UnixSignal.WaitAny(signals);
                Funciones.Log("Deteniendo el servicio...", "SATProcessService");
                requestManager.Stop();
                GeneralProperties.SocketServer.Stop();
                Funciones.Log("Servicio detenido", "SATProcessService");
                // Los trabajos que siguen en su pausa no detienen la salida.
                Environment.Exit(0);
                return 0;
            }
            catch (Exception ex)
            {
                Funciones.Log(ex.Message, "SATProcessService");
                Console.Error.WriteLine(ex.Message);
                // Exit code 1 tells whoever launched the process that startup failed.
                return 1;
            }
        }
    }
}
