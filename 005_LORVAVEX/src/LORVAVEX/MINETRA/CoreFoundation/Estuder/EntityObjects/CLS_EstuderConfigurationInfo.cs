namespace LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects
{
    /// <summary>
    /// Configuración del cliente de Estuder en este equipo.
    /// </summary>
    public class CLS_EstuderConfigurationInfo
    {
        #region Properties
        /// <summary>
        /// El usuario acepta que se recolecten estadísticas de uso (telemetría).
        /// </summary>
        public bool SendStatistics { get; set; }
        #endregion
    }
}
