namespace SATProcessCore.Properties
{
    public sealed partial class Settings
    {
        /// <summary>
        /// Milisegundos que la verificación de cancelados deja correr a los documentos que acaba de lanzar antes de
        /// revisar cuáles se detuvieron.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60000")]
        public int CanceledVerificationStartWait
        {
            get { return ((int)(this["CanceledVerificationStartWait"])); }
        }
    
        /// <summary>
        /// Intérprete del descargador del portal del SAT (CLS_PhpWebScraping_BAL).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("php")]
        public string PhpPath
        {
            get { return ((string)(this["PhpPath"])); }
        }

        /// <summary>
        /// Script del descargador, relativo a la carpeta del programa.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("scripts/descarga.php")]
        public string PhpScript
        {
            get { return ((string)(this["PhpScript"])); }
        }
    }
}
