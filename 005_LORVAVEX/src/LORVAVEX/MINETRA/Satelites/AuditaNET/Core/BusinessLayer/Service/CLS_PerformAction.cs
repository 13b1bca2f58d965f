/*
 * Runs the download, extraction and import steps of a request. Each step loads an assembly from
 * the service directory and calls it on a worker thread, while a background task polls the running
 * process over the shared socket server. Each Execute method builds a space-separated argument
 * string from the static UserExecute credentials and the request, then calls
 * PerformExecuteProcess. PerformExecuteProcess registers the request id with the socket server,
 * starts ExecuteProcess and MonitoringProcess, and blocks until ExecuteProcess signals its
 * ManualResetEvent. ExecuteProcess writes its outcome into a shared CLS_TaskResult_Info, and the
 * Execute methods use its status to decide whether the request's Procesando flag returns to false.
 * UserExecute must be set before any Execute method runs.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using System;
using System.Threading.Tasks;
using SATProcessCore.BusinessLayer.SATWSProcess;
using System.Threading;
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.PROCNASA.BusinessLayer;
using ServerZeroCore.EntityObjects;
using ServerZeroCore.Global;
using System.Reflection;
using LORVAVEX.PROCNASA.Classes;
using System.IO;
using System.Diagnostics;
using SATProcessCore.Global;
using Funciones = SATProcessCore.Global.Funciones;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    class CLS_PerformAction
    {
        private ManualResetEvent ManualResetEvent = new ManualResetEvent(initialState: true);
        /// <summary>
        /// Socket server shared through GeneralProperties. It is read when the instance is created,
        /// so a server assigned later is not seen by this instance. PerformExecuteProcess skips
        /// registration when it is null, and the monitor reports an error on each pass.
        /// </summary>
        private CLS_SocketServer Server = GeneralProperties.SocketServer;

        /// <summary>
        /// Credentials used by every Execute method. The property is static, so one user is shared
        /// by all instances. If it is left null, the Execute methods throw NullReferenceException
        /// inside their try, and that exception is logged and rethrown.
        /// </summary>
        public static CLS_USUARIO UserExecute { get; set; }
        /// <summary>
        /// Runs the request through the given engine on the calling thread. Unlike the other
        /// Execute methods, it does not set Procesando to true first.
        /// </summary>
        public void ExecuteSmart(CLS_smartEngineBAL Smart, CLS_SolicitudInfo solicitudSat)
        {
            Funciones.Log("Processing", "Solicitud_" + solicitudSat.IdSolicitudUsuario);
            // Procesando is cleared when Processing ends, also when it throws.
            try
            {
                Smart.Processing(solicitudSat);
            }
            finally
            {
                solicitudSat.Procesando = false;
            }
        }

        /// <summary>
        /// Starts the download step and blocks until the loaded assembly returns, even past the
        /// one-hour limit in PerformExecuteProcess. Procesando is set to true first, so the request
        /// is marked busy for the whole call.
        /// </summary>
        public void ExecuteDownload(CLS_SolicitudInfo solicitudSat)
        {
            try
            {
                solicitudSat.Procesando = true;
                String parameters = String.Empty;

                parameters = string.Format("{0} {1} ANDG {2} D {3}", UserExecute.Login, UserExecute.Password, solicitudSat.IdSolicitud, solicitudSat.ProjectId);
                // A copy of the arguments with the password replaced by ****, so the password does
                // not reach the log.
                String logParameters = string.Format("{0} **** ANDG {1} D {2}", UserExecute.Login, solicitudSat.IdSolicitud, solicitudSat.ProjectId);
                Funciones.Log("ExecuteDownload parámetros:" + logParameters + " ", "Solicitud_" + solicitudSat.IdSolicitudUsuario);

                // Alias the monitor matches against connected clients together with the request
                // id, e.g. "15|DESCARGA".
                String Alias = solicitudSat.IdSolicitud + "|DESCARGA";
                CLS_TaskResult_Info result = PerformExecuteProcess(solicitudSat.IdSolicitud, parameters, Alias);

                // PerformExecuteProcess always returns a non-null result, so this resets
                // Procesando on Error or TimedOut. After Success the flag stays true.
                if (result != null && result.Status == ServerZeroCore.Global.Enumeradores.eTaskStatus.Error || result.Status == ServerZeroCore.Global.Enumeradores.eTaskStatus.TimedOut)
                {
                    solicitudSat.Procesando = false;
                }
            }
            catch (Exception e)
            {
                solicitudSat.Procesando = false;
                Funciones.Log("ExecuteDownload fallo:" + e.Message + " ", "Solicitud_" + solicitudSat.IdSolicitudUsuario);

                // The original exception is replaced by a new one that carries only a prefix and
                // the message, so callers do not get the inner stack.
                throw new Exception("ExecuteDownload: " + e.Message);
            }

        }

        public void ExecuteExtraction(CLS_SolicitudInfo solicitudSat)
        {
            try
            {
                String parameters = String.Empty;
                // Same argument layout as ExecuteDownload, with E in place of D. Here Procesando
                // is set only after the arguments are built, so a missing UserExecute fails before
                // the flag becomes true.
                parameters = string.Format("{0} {1} ANDG {2} E {3}", UserExecute.Login, UserExecute.Password, solicitudSat.IdSolicitud, solicitudSat.ProjectId);
                String logParameters = string.Format("{0} **** ANDG {1} E {2}", UserExecute.Login, solicitudSat.IdSolicitud, solicitudSat.ProjectId);
                Funciones.Log("ExecuteExtraction parámetros:" + logParameters + " ", "Solicitud_" + solicitudSat.IdSolicitudUsuario);

                solicitudSat.Procesando = true;
                
                String Alias = solicitudSat.IdSolicitud + "|EXTRACCION";
                CLS_TaskResult_Info result = PerformExecuteProcess(solicitudSat.IdSolicitud, parameters, Alias);

                if (result != null && result.Status == ServerZeroCore.Global.Enumeradores.eTaskStatus.Error || result.Status == ServerZeroCore.Global.Enumeradores.eTaskStatus.TimedOut)
                {
                    solicitudSat.Procesando = false;
                }
            }
            catch (Exception e)
            {
                solicitudSat.Procesando = false;
                Funciones.Log("ExecuteExtraction fallo:" + e.Message + " ", "Solicitud_" + solicitudSat.IdSolicitudUsuario);

                throw new Exception("ExecuteDownload: " + e.Message);
            }
        }


        public void ExecuteImportation(CLS_SolicitudInfo solicitudSat)
        {
            try
            {
                String parameters = String.Empty;
                parameters = string.Format("{0} {1} ANDG {2} I {3}", UserExecute.Login, UserExecute.Password, solicitudSat.IdSolicitud, solicitudSat.ProjectId);
                String logParameters = string.Format("{0} **** ANDG {1} I {2}", UserExecute.Login, solicitudSat.IdSolicitud, solicitudSat.ProjectId);
                Funciones.Log("ExecuteImportation parámetros:" + logParameters + " ", "Solicitud_" + solicitudSat.IdSolicitudUsuario);

                solicitudSat.Procesando = true;
                
                String Alias = solicitudSat.IdSolicitud + "|IMPORTACION";
                CLS_TaskResult_Info result = PerformExecuteProcess(solicitudSat.IdSolicitud, parameters, Alias);

                if (result != null && result.Status == ServerZeroCore.Global.Enumeradores.eTaskStatus.Error || result.Status == ServerZeroCore.Global.Enumeradores.eTaskStatus.TimedOut)
                {
                    solicitudSat.Procesando = false;
                }
            }
            catch (Exception e)
            {
                solicitudSat.Procesando = false;
                Funciones.Log("ExecuteImportation fallo:" + e.Message + " ", "Solicitud_" + solicitudSat.IdSolicitudUsuario);

                throw new Exception("ExecuteImportation: " + e.Message);
            }
        }

        /// <summary>
        /// Runs one step and returns only after ExecuteProcess has finished, however long it takes.
        /// The result object is shared with the worker thread, which fills in Status, Message and
        /// Data.
        /// </summary>
        public ServerZeroCore.EntityObjects.CLS_TaskResult_Info PerformExecuteProcess(string IdSolicitud, string parameters, String Alias)
        {
            ServerZeroCore.EntityObjects.CLS_TaskResult_Info result = new ServerZeroCore.EntityObjects.CLS_TaskResult_Info();
            CancellationTokenSource _TokenSource = new CancellationTokenSource();

            try
            {
                // Registers the request id as a client on the socket server before the step
                // starts, so the monitor can later look it up by id and alias.
                if (Server != null)
                    Server.AnonymousClient_Add(IdSolicitud);

                // Local event, initially unset. ExecuteProcess sets it in its finally block, so
                // every outcome releases the wait below.
                ManualResetEvent mre = new ManualResetEvent(false);
                CLS_BackgroundCallBack CLS_Back = new CLS_BackgroundCallBack();
                CLS_Back.RunMethod(new Thread(() => ExecuteProcess(mre, result, parameters, IdSolicitud)));

                 // Returns at once. The monitoring loop runs on the thread pool until _TokenSource
                 // is cancelled in finally.
                 MonitoringProcess(IdSolicitud, Alias, _TokenSource.Token);

                // 3600000 ms is one hour.
                bool fwresult = mre.WaitOne(timeout: TimeSpan.FromMilliseconds(3600000));

                // After an hour, TimeOut is marked and the wait continues without limit, so the
                // method still does not return before the worker ends. Status keeps whatever
                // ExecuteProcess wrote.
                if (!fwresult)
                {
                    result.TimeOut = true;

                    mre.WaitOne();
                }
                mre.Dispose();
            }
            catch (Exception ex)
            {
                // Reached only if something in this method itself throws. TimedOut is chosen when
                // the hour had already passed, otherwise Error.
                result.Message = ex.Message;

                if (result.TimeOut)
                    result.Status = ServerZeroCore.Global.Enumeradores.eTaskStatus.TimedOut;
                else
                    result.Status = ServerZeroCore.Global.Enumeradores.eTaskStatus.Error;
            }
            finally
            {
              
                // Cancelling stops the monitor loop, which checks the token before each pass and
                // after its lookups. The loop may still finish one 5-second sleep first.
                _TokenSource.Cancel();
            }

            return result;
        }
        /// <summary>
        /// Finds the assembly named by the running assembly's InternalName version field in the
        /// application base directory. It loads that assembly, calls ExecuteOption with the request
        /// id and arguments, and maps the returned object to Success or Error in result.
        /// </summary>
        private void ExecuteProcess(ManualResetEvent mre, CLS_TaskResult_Info result, String Parameters, String Id)
        {
            try
            {
                //Obtiene la información de versión del ensamblado en ejecución
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                //Obtiene la ruta de la librería a ejecutar dentro del directorio del servicio
                string ensablado = String.Empty;
                // A missing InternalName becomes an empty name, which gives the base directory
                // itself. File.Exists returns false for a directory, so that case throws below.
                ensablado = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, versionInfo.InternalName ?? "");

                if (!File.Exists(ensablado))
                {
                    throw new Exception("El archivo DLL especificado no existe"); 
                }

                if (String.IsNullOrEmpty(Parameters))
                {
                    throw new Exception("No se recibieron los parámetros para la ejecución");

                }

                CLS_AssemblyManager AssemblyManager = new CLS_AssemblyManager();
                CLS_ServerZeroClient.Response response = null;
                try
                {
                    // The assembly is unloaded in finally even when ExecuteOption throws, and the
                    // exception then goes on to the outer catch.
                    AssemblyManager.LoadAssembly("ExecuteProcess", ensablado);
                    response = (CLS_ServerZeroClient.Response)AssemblyManager.ExecuteOption(Id, Parameters);
                }
               
                finally
                {
                    AssemblyManager.UnloadAssembly();
                }

               

                CLS_ServerZeroClient.Response resultadoAssembly = new CLS_ServerZeroClient.Response();
                // The returned object is copied property by property, by name, into a local
                // Response type. Only Id, OK, Description and Data are copied; OK must be a bool
                // and the others strings, or the casts throw. A null response throws at GetType, and that
                // exception is recorded as an Error.
                Type t = response.GetType();
                PropertyInfo[] props = t.GetProperties();
                foreach (PropertyInfo p in props)
                {
                    object propValue = p.GetValue(response);
                    switch (p.Name)
                    {
                        case "Id":
                            {
                                resultadoAssembly.Id = (String)propValue;
                                break;
                            }
                        case "OK":
                            {
                                resultadoAssembly.OK = (Boolean)propValue;
                                break;
                            }
                        case "Description":
                            {
                                resultadoAssembly.Description = (String)propValue;
                                break;
                            }
                        case "Data":
                            {
                                resultadoAssembly.Data = (String)propValue;
                                break;
                            }
                    }
                }
                //Guardando log con resultados de la operación
                Funciones.Log("ExecuteProcess : " + resultadoAssembly.Id + " | " + resultadoAssembly.Description + " ", "ExecuteProcess");

                if (resultadoAssembly == null)
                {
                    throw new Exception("No se obtuvo una respuesta después de ejecutar el proceso.");
                }

                // Data is stored before OK is checked, so a failed run still returns the
                // serialized response along with Error status.
                result.Data = CLS_Json.SerializeObject(resultadoAssembly);
                if (resultadoAssembly.OK)
                {
                    result.Message = String.Format("DLL ejecutado: {0}. Resultado: {1}", Path.GetFileName(ensablado), resultadoAssembly.Description);
                    result.Status = Enumeradores.eTaskStatus.Success;
                }
                else
                {
                    // A failed run is reported by throwing its Description, which the catch below
                    // turns into the Error message.
                    throw new Exception(resultadoAssembly.Description);
                }
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
                result.Status = Enumeradores.eTaskStatus.Error;
            }
            finally
            {
                // Releases PerformExecuteProcess on every path, including exceptions.
                mre.Set();
            }
        }

        /// <summary>
        /// Polls the step's process about every 5 seconds on a pool thread until the token is
        /// cancelled, asks it for its status through the socket server and logs the answer. The
        /// method itself returns immediately.
        /// </summary>
        private void MonitoringProcess(String ClientId, String ClientAlias, CancellationToken cancellationToken)
        {
            Task.Run(() =>
            {
                try
                {
                    while (!cancellationToken.IsCancellationRequested)
                    {
                        String msg = String.Empty;

                        try
                        {
                            if (Server == null)
                                throw new Exception("Servidor de comunicación por sockets no encontrado.");

                            // Up to 10 lookups per pass, with no pause between them. If none finds
                            // the client, no request is sent and a no-feedback message is logged.
                            int _ReadAttempts = 10;
                            bool Founded = false;
                            while ((_ReadAttempts > 0) && (!Founded))
                            {
                                Founded = Server.ConnectedClientBal.FindClientContains(ClientId, ClientAlias) != null;

                                if (Founded || cancellationToken.IsCancellationRequested)
                                    break;

                                _ReadAttempts--;
                            }
                            
                            if (cancellationToken.IsCancellationRequested)
                                break;

                            CLS_ServerZeroClient.Response response = null;
                            if (Founded)
                            {
                                CLS_ServerZeroClient.Request sendRequest = new CLS_ServerZeroClient.Request()
                                {
                                    ResquestType = CLS_ServerZeroClient.eRequestType.Status,
                                    RequestDate = DateTime.Now,
                                    Description = "AuditaNetService está solicitando el estatus de la aplicación."
                                };

                                // Asks the client identified by request id and alias for its
                                // status. A null reply is logged as no response.
                                response = Server.SendRequest(ClientId, ClientAlias, sendRequest);
                            }

                            if (response == null)
                                msg = Founded ? "No se logró obtener una respuesta del proceso." : "No se pudo obtener retroalimentación del proceso.";
                            else
                                msg = response.Description;

                            Funciones.Log($"RESPUESTA MONITOR: {ClientAlias} | {Founded} |{msg} | {response?.Id}", "Monitor_Response");
                        }
                        catch (Exception ex)
                        {
                            // An error in one pass is logged, and the loop continues after the
                            // sleep.
                            Funciones.Log(ex.Message, EventLogEntryType.Error, 0);
                            msg = ex.Message;
                        }
                        finally
                        {
                            // This sleep is in finally, so even a failed pass waits 5 seconds
                            // before the next one.
                            Thread.Sleep(5000);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Funciones.Log($"MonitoringProcess: {ex.Message}", EventLogEntryType.Error, 0);
                }
            });
        }


    }
}
