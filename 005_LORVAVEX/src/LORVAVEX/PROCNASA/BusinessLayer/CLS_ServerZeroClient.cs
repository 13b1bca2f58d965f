using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LORVAVEX.PROCNASA.BusinessLayer
{
    /// <summary>
    /// Cliente del servidor de monitoreo ServerZero (y del servidor de sockets del servicio, que habla igual):
    /// una conexión TCP por la que viaja un mensaje JSON por línea. Al conectarse se registra con sus datos
    /// (Register); el servidor le envía solicitudes (Request), que se entregan en OnResquest, y el cliente
    /// contesta con SendResponse (Response) llevando el Id de la solicitud.
    /// </summary>
    public class CLS_ServerZeroClient
    {
        #region Tipos
        /// <summary>
        /// Datos con que el cliente se registra en el servidor.
        /// </summary>
        public class Client_Info
        {
            public string Id { get; set; }
            public string Module { get; set; }
            public string Name { get; set; }
            public string Alias { get; set; }
            public string Description { get; set; }
            public bool Monitorable { get; set; }
        }

        public enum eRequestType
        {
            Status
        }

        /// <summary>
        /// Solicitud del servidor al cliente.
        /// </summary>
        public class Request
        {
            public string Id { get; set; }
            public eRequestType ResquestType { get; set; }
            public DateTime RequestDate { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// Respuesta a la solicitud con el mismo Id.
        /// </summary>
        public class Response
        {
            public string Id { get; set; }
            public bool OK { get; set; }
            public string Description { get; set; }
            public string Data { get; set; }

            public Response()
            {
            }

            public Response(string Id)
            {
                this.Id = Id;
            }
        }

        /// <summary>
        /// Un renglón del protocolo: Type es Register, Request, Response o Disconnect, con el dato que le toca.
        /// </summary>
        internal class Message
        {
            public string Type { get; set; }
            public Client_Info Client { get; set; }
            public Request Request { get; set; }
            public Response Response { get; set; }
        }

        public delegate void RequestEventHandler(CLS_ServerZeroClient sender, Request e);
        #endregion

        #region Atributos
        private TcpClient _Client;
        private StreamWriter _Writer;
        private readonly object _WriteLock = new object();
        #endregion

        #region Propiedades
        public Client_Info ClientInfo { get; private set; }

        public bool Connected
        {
            get { return _Client != null && _Client.Connected; }
        }

        /// <summary>
        /// Solicitud recibida del servidor; corre en el hilo que lee la conexión.
        /// </summary>
        public event RequestEventHandler OnResquest;
        #endregion

        #region Constructor
        public CLS_ServerZeroClient(Client_Info ClientInfo)
        {
            this.ClientInfo = ClientInfo;
        }
        #endregion

        #region Funciones
        /// <summary>
        /// Se conecta al servidor (TimeOut en milisegundos para abrir la conexión), se registra y empieza a
        /// escuchar sus solicitudes.
        /// </summary>
        public void Connect(string HostName, int Port, int TimeOut)
        {
            Disconnect();
            TcpClient client = new TcpClient();
            try
            {
                if (!client.ConnectAsync(HostName, Port).Wait(TimeOut))
                    throw new TimeoutException(string.Format("No hubo respuesta de {0}:{1} en {2} ms.", HostName, Port, TimeOut));
            }
            catch (Exception ex)
            {
                client.Close();
                Exception inner = ex is AggregateException ? ex.InnerException : ex;
                throw new Exception(string.Format("No se pudo conectar a {0}:{1}. {2}", HostName, Port, inner.Message));
            }

            _Client = client;
            NetworkStream stream = client.GetStream();
            _Writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            Send(new Message() { Type = "Register", Client = ClientInfo });

            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            new Thread(() => ReadRequests(client, reader)) { IsBackground = true, Name = "ServerZeroClient" }.Start();
        }

        /// <summary>
        /// Envía la respuesta de una solicitud al servidor.
        /// </summary>
        public void SendResponse(Response Response)
        {
            if (!Connected)
                throw new Exception("El cliente no está conectado al servidor.");
            Send(new Message() { Type = "Response", Response = Response });
        }

        /// <summary>
        /// Avisa al servidor y cierra la conexión; no hace nada si no hay una abierta.
        /// </summary>
        public void Disconnect()
        {
            TcpClient client = _Client;
            if (client == null)
                return;
            try
            {
                if (client.Connected)
                    Send(new Message() { Type = "Disconnect" });
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                // El servidor ya cerró su lado.
            }
            finally
            {
                _Client = null;
                client.Close();
            }
        }

        private void Send(Message Message)
        {
            string line = Serialize(Message);
            lock (_WriteLock)
            {
                _Writer.WriteLine(line);
            }
        }

        private void ReadRequests(TcpClient Client, StreamReader Reader)
        {
            try
            {
                string line;
                while ((line = Reader.ReadLine()) != null)
                {
                    Message message = Deserialize(line);
                    if (message == null || message.Type != "Request" || message.Request == null)
                        continue;
                    try
                    {
                        OnResquest?.Invoke(this, message.Request);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("OnResquest: " + ex.Message);
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                // Conexión cerrada por Disconnect o por el servidor.
            }
            finally
            {
                if (_Client == Client)
                {
                    _Client = null;
                    Client.Close();
                }
            }
        }

        internal static string Serialize(Message Message)
        {
            return JsonConvert.SerializeObject(Message, Formatting.None, new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                Converters = { new StringEnumConverter() }
            });
        }

        /// <summary>
        /// Null si el renglón no es un mensaje.
        /// </summary>
        internal static Message Deserialize(string Line)
        {
            try
            {
                return JsonConvert.DeserializeObject<Message>(Line, new StringEnumConverter());
            }
            catch (JsonException)
            {
                return null;
            }
        }
        #endregion
    }
}
