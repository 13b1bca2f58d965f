using LORVAVEX.PROCNASA.Classes;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using static LORVAVEX.PROCNASA.BusinessLayer.CLS_ServerZeroClient;

namespace LORVAVEX.PROCNASA.BusinessLayer
{
    /// <summary>
    /// Servidor de sockets del servicio en el puerto local configurado. Los módulos que lanza el servicio se
    /// conectan con CLS_ServerZeroClient (un mensaje JSON por línea) y se registran con el Id que el servicio
    /// anunció antes con AnonymousClient_Add; un registro con otro Id se rechaza. El servicio les pide su estado
    /// con SendRequest.
    /// </summary>
    public class CLS_SocketServer
    {
        #region Atributos
        private readonly TcpListener _Listener;
        private readonly HashSet<string> _AnonymousClients = new HashSet<string>();
        private readonly ConcurrentDictionary<string, BlockingCollection<Response>> _PendingRequests = new ConcurrentDictionary<string, BlockingCollection<Response>>();
        #endregion

        #region Propiedades
        public int Port { get; private set; }

        /// <summary>
        /// Milisegundos que SendRequest espera la respuesta del cliente.
        /// </summary>
        public int ResponseTimeOut { get; set; } = 30000;

        public CLS_ConnectedClient_BAL ConnectedClientBal
        {
            get { return CLS_ConnectedClient_BAL.GetInstance(); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Empieza a escuchar en el puerto local (0 toma uno libre, que queda en Port).
        /// </summary>
        public CLS_SocketServer(int Port)
        {
            _Listener = new TcpListener(IPAddress.Loopback, Port);
            _Listener.Start();
            this.Port = ((IPEndPoint)_Listener.LocalEndpoint).Port;
            new Thread(AcceptClients) { IsBackground = true, Name = "SocketServer" }.Start();
        }
        #endregion

        #region Funciones
        /// <summary>
        /// Anuncia el Id con que se registrará un cliente sin registro previo (el de la solicitud que procesa el
        /// módulo), para aceptarlo cuando se conecte.
        /// </summary>
        public void AnonymousClient_Add(string ClientId)
        {
            lock (_AnonymousClients)
            {
                _AnonymousClients.Add(ClientId);
            }
        }

        /// <summary>
        /// Envía la solicitud al cliente conectado que coincide con el Id y el alias y espera su respuesta; null
        /// si no está conectado o no contestó a tiempo.
        /// </summary>
        public Response SendRequest(string ClientId, string ClientAlias, Request Request)
        {
            CLS_ConnectedClient client = ConnectedClientBal.FindClientContains(ClientId, ClientAlias);
            if (client == null)
                return null;

            if (string.IsNullOrEmpty(Request.Id))
                Request.Id = Guid.NewGuid().ToString();
            BlockingCollection<Response> answer = new BlockingCollection<Response>(1);
            _PendingRequests[Request.Id] = answer;
            try
            {
                client.Connection.Send(new Message() { Type = "Request", Request = Request });
                return answer.TryTake(out Response response, ResponseTimeOut) ? response : null;
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                // El cliente se desconectó.
                return null;
            }
            finally
            {
                _PendingRequests.TryRemove(Request.Id, out answer);
            }
        }

        /// <summary>
        /// Deja de aceptar conexiones; las abiertas siguen hasta que su cliente las cierre.
        /// </summary>
        public void Stop()
        {
            _Listener.Stop();
        }

        private void AcceptClients()
        {
            try
            {
                while (true)
                {
                    TcpClient tcpClient = _Listener.AcceptTcpClient();
                    new Thread(() => ServeClient(new Connection(tcpClient))) { IsBackground = true, Name = "SocketServerClient" }.Start();
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                // Stop cerró el puerto.
            }
        }

        /// <summary>
        /// El primer mensaje de la conexión es su registro; después llegan las respuestas a las solicitudes.
        /// </summary>
        private void ServeClient(Connection Connection)
        {
            CLS_ConnectedClient client = null;
            try
            {
                string line;
                while ((line = Connection.Reader.ReadLine()) != null)
                {
                    Message message = Deserialize(line);
                    if (message == null)
                        continue;
                    if (client == null)
                    {
                        client = Register(message, Connection);
                        if (client == null)
                            break;
                    }
                    else if (message.Type == "Response" && message.Response != null && message.Response.Id != null
                        && _PendingRequests.TryGetValue(message.Response.Id, out BlockingCollection<Response> answer))
                    {
                        answer.TryAdd(message.Response);
                    }
                    else if (message.Type == "Disconnect")
                    {
                        break;
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                // El cliente cerró la conexión.
            }
            finally
            {
                if (client != null)
                {
                    ConnectedClientBal.Remove(client);
                    lock (_AnonymousClients)
                    {
                        _AnonymousClients.Remove(client.Id);
                    }
                }
                Connection.Close();
            }
        }

        /// <summary>
        /// El cliente registrado, o null si el mensaje no es un registro de un Id anunciado.
        /// </summary>
        private CLS_ConnectedClient Register(Message Message, Connection Connection)
        {
            if (Message.Type != "Register" || Message.Client == null)
                return null;
            lock (_AnonymousClients)
            {
                if (Message.Client.Id == null || !_AnonymousClients.Contains(Message.Client.Id))
                    return null;
            }

            CLS_ConnectedClient client = new CLS_ConnectedClient()
            {
                Id = Message.Client.Id,
                Alias = Message.Client.Alias,
                Module = Message.Client.Module,
                Name = Message.Client.Name,
                ConnectionDate = DateTime.Now,
                Connection = Connection
            };
            ConnectedClientBal.Add(client);
            return client;
        }
        #endregion

        /// <summary>
        /// Una conexión abierta: su lector y un escritor de renglones compartido por los hilos que envían.
        /// </summary>
        internal class Connection
        {
            private readonly TcpClient _Client;
            private readonly StreamWriter _Writer;

            public StreamReader Reader { get; private set; }

            public Connection(TcpClient Client)
            {
                _Client = Client;
                NetworkStream stream = Client.GetStream();
                Reader = new StreamReader(stream, Encoding.UTF8);
                _Writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            }

            public void Send(Message Message)
            {
                string line = Serialize(Message);
                lock (_Writer)
                {
                    _Writer.WriteLine(line);
                }
            }

            public void Close()
            {
                _Client.Close();
            }
        }
    }
}
