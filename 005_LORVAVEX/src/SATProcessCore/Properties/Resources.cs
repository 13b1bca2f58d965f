namespace SATProcessCore.Properties
{
    /// <summary>
    /// Textos de SATProcess.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Nombre del programa: clave del sistema y satélite cuyos archivos instala el asistente (CLS_ProductsDLL).
        /// </summary>
        public static string ProgramName
        {
            get { return "SATProcess"; }
        }

        /// <summary>
        /// Archivo de configuración del monitor de solicitudes que corre en el servicio: el mismo que escribe
        /// CLS_Configuration_BAL (Settings.ServiceConfigurationFileName); al reconfigurar el asistente lo copia a
        /// la carpeta de instalación.
        /// </summary>
        public static string ConfigMonitorSatFileName
        {
            get { return "ServiceConfiguration.xml"; }
        }
    }
}
