/*
 * Gives a concrete user-request business class whose constructor passes the connection string to
 * the CLS_SolicitudUsuario_BAL base and then sets the inherited ConnectionString property; it adds
 * an Id property.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    public class SolicitudUsuarioBALDefault : CLS_SolicitudUsuario_BAL
    {
        private CLS_SolicitudUsuario_DAL SolicitudUsuarioDAL;

        /// <summary>
        /// Id del certificado
        /// </summary>
        public int Id { get; set; }


        public SolicitudUsuarioBALDefault(string ConnectionString) : base(ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }
    }
}
