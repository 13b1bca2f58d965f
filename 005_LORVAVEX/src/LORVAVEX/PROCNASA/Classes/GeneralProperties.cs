using LORVAVEX.PROCNASA.BusinessLayer;

namespace LORVAVEX.PROCNASA.Classes
{
    /// <summary>
    /// Objetos del proceso que comparten sus clases; el programa los crea al iniciar.
    /// </summary>
    public static class GeneralProperties
    {
        /// <summary>
        /// Servidor de sockets al que se conectan los módulos que lanza el servicio.
        /// </summary>
        public static CLS_SocketServer SocketServer { get; set; }
    }
}
