using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATWSProcess;
using System.Data;
using static LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess
{
    /// <summary>
    /// Negocios de las solicitudes de descarga de los usuarios: las de la base corporativa (configuración
    /// MinetraCorp, CONFIG_CORP) y las de la base cuya cadena recibe.
    /// </summary>
    public class CLS_SolicitudUsuario_BAL
    {
        /// <summary>Cadena de conexión a la base donde se guardan las solicitudes.</summary>
        public string ConnectionString { get; set; }

        public CLS_SolicitudUsuario_BAL(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// Solicitudes del usuario con esas iniciales en la base corporativa. La configuración corporativa se lee
        /// la primera vez que se necesita.
        /// </summary>
        public DataTable GetSolicitudesCorp(string iniciales)
        {
            if (string.IsNullOrWhiteSpace(CONFIG_CORP.SystemConnectionString))
                CONFIG_CORP.Read();
            return new CLS_SolicitudUsuario_DAL(CONFIG_CORP.SystemConnectionString).GetByUsuario(iniciales);
        }

        /// <summary>
        /// Guarda las solicitudes en la base de este objeto como del usuario con esas iniciales: agrega las nuevas
        /// y actualiza las que ya estaban.
        /// </summary>
        public void SaveSolicitudUsuario(DataTable solicitudes, string iniciales)
        {
            new CLS_SolicitudUsuario_DAL(ConnectionString).Save(solicitudes, iniciales);
        }
    }
}
