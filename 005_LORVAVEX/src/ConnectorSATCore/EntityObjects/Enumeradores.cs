namespace ConnectorSATCore.EntityObjects
{
    /// <summary>
    /// Enumeradores del conector con el servicio de descarga masiva del SAT.
    /// </summary>
    public class Enumeradores
    {
        /// <summary>
        /// Estado de los comprobantes que se piden al SAT.
        /// </summary>
        public enum Estado_Comprobante
        {
            Todos = 0,
            Vigente = 1,
            Cancelado = 2
        }
    }
}
