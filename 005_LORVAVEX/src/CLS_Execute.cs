using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.Classes;
using SATProcessCore.BusinessLayer.Configuration.Service;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.BusinessLayer.SATWSProcess;
using SATProcessCore.EntityObjects.Configuration.Service;
using SATProcessCore.EntityObjects.Permissions;
using SATProcessCore.Global;
using System;
using System.IO;
using System.Net;
using Funciones = SATProcessCore.Global.Funciones;

/// <summary>
/// Entrada de LORVAVEX.dll como módulo de CLS_AssemblyManager (el que carga CLS_PerformAction por el InternalName de
/// su ensamblado). La opción ANDG corre un paso de una solicitud del SAT:
/// <c>&lt;login&gt; &lt;contraseña&gt; ANDG &lt;IdSolicitud&gt; D|E|I &lt;ProjectId&gt;</c> (descarga, extracción o
/// importación, con CLS_smartEngineBAL). path es la carpeta del servicio, con Lorvavex.sys, Permisos.cfg,
/// Projects.sys y su configuración. Mientras corre, se conecta al servidor de sockets del servicio con el Id de la
/// solicitud y el alias &lt;IdSolicitud&gt;|DESCARGA|EXTRACCION|IMPORTACION y contesta su estado. Siempre responde
/// (OK, Description, Data); los errores van en Description.
/// </summary>
public class CLS_Execute
{
    public CLS_Execute() { }

    public object ExecuteOption(string id, string args, string path)
    {
        CLS_ServerZeroClient.Response response = new CLS_ServerZeroClient.Response(id);
        CLS_ServerZeroClient client = null;
        try
        {
            string[] parameters = (args ?? string.Empty).Split(' ');
            long projectId;
            if (parameters.Length != 6 || parameters[2] != "ANDG" || string.IsNullOrEmpty(parameters[3])
                || !"DEI".Contains(parameters[4]) || parameters[4].Length != 1 || !long.TryParse(parameters[5], out projectId))
            {
                throw new Exception("Parámetros no válidos; se esperan: <login> <contraseña> ANDG <IdSolicitud> D|E|I <ProjectId>");
            }

            GLOBAL.CONFIG = new CLS_Config99("Lorvavex", path);
            GLOBAL.CONFIG.Read();
            CLS_USUARIO user = CLS_USUARIO.GetUsuaurioByInicialesDbPass(parameters[0]);
            if (user == null || (user.Password ?? string.Empty) != parameters[1])
                throw new Exception(string.Format("Usuario o contraseña no válidos [{0}]", parameters[0]));

            Project project = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance()
                .GetProjectById((int)projectId, Path.Combine(path, CLS_ProjectPermissionBase_BAL.PermissionsFileName));
            if (project == null)
                throw new Exception(string.Format("No se encontró el proyecto {0}", projectId));

            CLS_SolicitudInfo solicitud = new CLS_Solicitud_BAL(project.EbookConnectionString).GetByIdGenerico(parameters[3]);
            if (solicitud == null)
                throw new Exception(string.Format("No se encontró la solicitud {0} en el proyecto {1}", parameters[3], projectId));
            solicitud.ProjectId = (int)projectId;

            CLS_smartEngineBAL engine = new CLS_smartEngineBAL(project.EbookConnectionString, path);
            string step = parameters[4] == "D" ? "DESCARGA" : parameters[4] == "E" ? "EXTRACCION" : "IMPORTACION";
            client = ConnectToService(solicitud.IdSolicitud, step, engine);

            switch (parameters[4])
            {
                case "D": engine.Download(solicitud); break;
                case "E": engine.Extraction(solicitud); break;
                default: engine.Importation(solicitud); break;
            }

            response.OK = true;
            response.Description = solicitud.Mensaje;
            response.Data = CLS_Json.SerializeObject(new { solicitud.IdSolicitud, Status = solicitud.Status.ToString() });
        }
        catch (Exception ex)
        {
            response.OK = false;
            response.Description = ex.Message;
        }
        finally
        {
            if (client != null)
                client.Disconnect();
        }
        return response;
    }

    /// <summary>
    /// Se registra en el servidor de sockets del servicio (puerto de su configuración) y contesta cada solicitud de
    /// estado con lo que lleva el paso. Sin configuración o sin servidor el paso corre igual, sin contestar.
    /// </summary>
    private static CLS_ServerZeroClient ConnectToService(string IdSolicitud, string Step, CLS_smartEngineBAL Engine)
    {
        try
        {
            CLS_Configuration_Info configuration = new CLS_Configuration_BAL().LoadFromFile();
            if (configuration == null || configuration.Port <= 0)
                return null;

            CLS_ServerZeroClient client = new CLS_ServerZeroClient(new CLS_ServerZeroClient.Client_Info()
            {
                Id = IdSolicitud,
                Alias = IdSolicitud + "|" + Step,
                Module = "LORVAVEX",
                Name = "ANDG",
                Description = "Solicitud " + IdSolicitud,
                Monitorable = true
            });
            client.OnResquest += (sender, request) => sender.SendResponse(new CLS_ServerZeroClient.Response(request.Id)
            {
                OK = true,
                Description = string.Format("{0} {1}: {2}", Step, IdSolicitud, string.IsNullOrEmpty(Engine.Progress) ? "en curso" : Engine.Progress)
            });
            client.Connect(IPAddress.Loopback.ToString(), configuration.Port, 1000);
            return client;
        }
        catch (Exception ex)
        {
            Funciones.Log(string.Format("No se conectó al servidor de sockets del servicio: {0}", ex.Message), "Solicitud_" + IdSolicitud);
            return null;
        }
    }
}
