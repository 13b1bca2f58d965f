namespace SATProcessCore.Properties
{
    public sealed partial class Settings
    {
        /// <summary>
        /// Archivo XML de la configuración del servicio (CLS_Configuration_BAL), en la carpeta del programa.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ServiceConfiguration.xml")]
        public string ServiceConfigurationFileName
        {
            get { return ((string)(this["ServiceConfigurationFileName"])); }
        }
    }
}
