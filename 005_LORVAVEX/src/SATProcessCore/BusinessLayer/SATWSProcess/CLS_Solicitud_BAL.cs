namespace SATProcessCore.BusinessLayer.SATWSProcess
{
    /// <summary>
    /// Negocios de las solicitudes enviadas al SAT, sobre la base cuya cadena de conexión recibe.
    /// </summary>
    public class CLS_Solicitud_BAL
    {
        /// <summary>Cadena de conexión a la base del proyecto.</summary>
        public string ConnectionString { get; set; }

        public CLS_Solicitud_BAL(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }
    }
}
