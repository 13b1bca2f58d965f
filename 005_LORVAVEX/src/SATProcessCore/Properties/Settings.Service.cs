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

        /// <summary>
        /// Archivo MonitorSAT que guarda el asistente xANC740010; el servicio lo lee cuando falta el de
        /// ServiceConfigurationFileName.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MonitorSAT.xml")]
        public string MonitorConfigurationFileName
        {
            get { return ((string)(this["MonitorConfigurationFileName"])); }
        }

        /// <summary>
        /// Dirección del servidor de descargas de donde se baja el paquete PHP CFDI (PHPCFDI.zip, scripts.zip,
        /// version).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8097/phpcfdi/")]
        public string PHPCFDIUrl
        {
            get { return ((string)(this["PHPCFDIUrl"])); }
        }

        /// <summary>
        /// Dirección del servidor de descargas con los catálogos por omisión (la lista y cada catálogo en CSV).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8097/catalogos/")]
        public string DefaultCatalogsUrl
        {
            get { return ((string)(this["DefaultCatalogsUrl"])); }
        }
    }
}
