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
        /// Script del procedimiento SP_INSERTINTO_BITACORACANCELADOS ($gMaestraSAT$ y $gMetadatosSAT$ son las tablas
        /// físicas de esos libros), recurso incrustado sql/SP_INSERTINTO_BITACORACANCELADOS.sql.
        /// </summary>
        public static string SP_INSERTINTO_BITACORACANCELADOS
        {
            get
            {
                using (global::System.IO.Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("SP_INSERTINTO_BITACORACANCELADOS.sql"))
                using (global::System.IO.StreamReader reader = new global::System.IO.StreamReader(stream))
                    return reader.ReadToEnd();
            }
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
