using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using SATProcessCore.BusinessLayer.SATWSProcess;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    /// <summary>
    /// Negocios para la clase SolicitudSAT.
    /// </summary>
    public class SolicitudSAT_BAL : CLS_Solicitud_BAL
    {
        /// <summary>
        /// Encapsula el acceso a los datos de la clase SolicitudSAT.
        /// </summary>
        private CLS_Solicitud_DAL Solicitud_DAL;

        public int ProjectId { get; set; }

        /// <summary>
        /// Id del certificado
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Constructor parametros por default para evitar error en la interfas de código.
        /// </summary>
        private SolicitudSAT_BAL() : base("")
        {
            // This constructor is private, so outside code must supply a connection string; here
            // both base and DAL receive empty strings.
            Solicitud_DAL = new CLS_Solicitud_DAL("");
        }

        /// <summary>
        /// Constructor SolicitudSAT_BAL 
        /// </summary>
        /// <param name="ConnectionString">Cadena de conexión a la base de datos.</param>
        public SolicitudSAT_BAL(string ConnectionString) : base("")
        {
            // The base constructor receives an empty string, so the connection string reaches this
            // object only through this assignment and the DAL built next.
            this.ConnectionString = ConnectionString;
            Solicitud_DAL = new CLS_Solicitud_DAL(ConnectionString);
        }

        /// <summary>
        /// Obetener datos de Solicitud por Id 
        /// </summary>
        /// <param name="Id">Si de solicitud.</param>
        /// <returns></returns>
        public CLS_SolicitudInfo GetSolicitudById(long Id, int ProjectId)
        {
            var EntityObject = Solicitud_DAL.GetEntityObject(Id);
            // ProjectId comes from the argument, not from the ProjectId property. A null result
            // from the DAL would make this line throw.
            EntityObject.ProjectId = ProjectId;

            return EntityObject;
        }
    }
}
