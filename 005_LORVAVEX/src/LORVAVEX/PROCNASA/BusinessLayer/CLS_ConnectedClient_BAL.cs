using LORVAVEX.PROCNASA.Classes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORVAVEX.PROCNASA.BusinessLayer
{
    /// <summary>
    /// Registro de los clientes conectados al servidor de sockets del proceso (uno por proceso).
    /// </summary>
    public class CLS_ConnectedClient_BAL
    {
        #region Atributos
        private static readonly CLS_ConnectedClient_BAL _Instance = new CLS_ConnectedClient_BAL();
        private readonly List<CLS_ConnectedClient> _Clients = new List<CLS_ConnectedClient>();
        #endregion

        #region Constructor
        private CLS_ConnectedClient_BAL()
        {
        }

        public static CLS_ConnectedClient_BAL GetInstance()
        {
            return _Instance;
        }
        #endregion

        #region Funciones
        /// <summary>
        /// Primer cliente cuyo Id contiene ClientId y cuyo alias contiene ClientAlias; null si no hay.
        /// </summary>
        public CLS_ConnectedClient FindClientContains(string ClientId, string ClientAlias)
        {
            lock (_Clients)
            {
                return _Clients.FirstOrDefault(x => (x.Id ?? string.Empty).Contains(ClientId ?? string.Empty)
                    && (x.Alias ?? string.Empty).Contains(ClientAlias ?? string.Empty));
            }
        }

        internal void Add(CLS_ConnectedClient Client)
        {
            lock (_Clients)
            {
                _Clients.Add(Client);
            }
        }

        internal void Remove(CLS_ConnectedClient Client)
        {
            lock (_Clients)
            {
                _Clients.Remove(Client);
            }
        }
        #endregion
    }
}
