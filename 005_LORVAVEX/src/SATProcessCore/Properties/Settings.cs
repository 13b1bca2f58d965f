namespace SATProcessCore.Properties
{
    /// <summary>
    /// Configuración de SATProcess con sus valores por omisión (archivo .config del programa).
    /// </summary>
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Puerto en que escucha el servicio de AuditaNET.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8091")]
        public int AuditaNetServicePort
        {
            get { return ((int)(this["AuditaNetServicePort"])); }
            set { this["AuditaNetServicePort"] = value; }
        }

        /// <summary>
        /// Dirección del servicio web de descarga masiva del SAT (y de la descarga de documentos del portal).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8095/")]
        public string SATDescargaMasivaURL
        {
            get { return ((string)(this["SATDescargaMasivaURL"])); }
        }
    }
}
