namespace SATProcessCore.Properties
{
    /// <summary>
    /// Avisos por correo del servicio: se cambian en la sección applicationSettings de SATProcessService.exe.config.
    /// </summary>
    public sealed partial class Settings
    {
        /// <summary>
        /// Servidor SMTP de los avisos del servicio (resumen del centro de descargas, reprogramaciones).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public string NotificationSmtpServer
        {
            get { return ((string)(this["NotificationSmtpServer"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2525")]
        public int NotificationSmtpPort
        {
            get { return ((int)(this["NotificationSmtpPort"])); }
        }

        /// <summary>
        /// Cuenta de correo con que salen los avisos (también el remitente).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("satprocess@lorvavex.local")]
        public string NotificationEmailAccount
        {
            get { return ((string)(this["NotificationEmailAccount"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("satprocess")]
        public string NotificationEmailPassword
        {
            get { return ((string)(this["NotificationEmailPassword"])); }
        }

        /// <summary>
        /// Destinatarios de los avisos, separados por ';'. Vacío: no se envían.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string NotificationReceivers
        {
            get { return ((string)(this["NotificationReceivers"])); }
        }
    }
}
