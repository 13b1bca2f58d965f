using LORVAVEX.PROCNASA.BusinessLayer;
using System;

namespace LORVAVEX.PROCNASA.Classes
{
    /// <summary>
    /// Cliente conectado al servidor de sockets del servicio, con los datos con que se registró.
    /// </summary>
    public class CLS_ConnectedClient
    {
        public string Id { get; set; }
        public string Alias { get; set; }
        public string Module { get; set; }
        public string Name { get; set; }
        public DateTime ConnectionDate { get; set; }

        /// <summary>
        /// Conexión por la que el servidor le envía solicitudes.
        /// </summary>
        internal CLS_SocketServer.Connection Connection { get; set; }
    }
}
