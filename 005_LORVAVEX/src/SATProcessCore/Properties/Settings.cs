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
        /// Origen de los permisos de proyectos (CLS_ProjectPermissionFactory_BAL.eSourceData): 0 archivo Permisos.cfg,
        /// 1 base de Minetra Corp.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SourcePermissionsData
        {
            get { return ((int)(this["SourcePermissionsData"])); }
            set { this["SourcePermissionsData"] = value; }
        }
    }
}
