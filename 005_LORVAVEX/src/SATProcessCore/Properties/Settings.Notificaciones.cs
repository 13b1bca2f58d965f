namespace SATProcessCore.Properties
{
    public sealed partial class Settings
    {
        /// <summary>
        /// Servidor SMTP de los avisos del servicio (resumen del centro de descargas, reprogramaciones).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public string NotificationSmtpServer
        {
            get { return ((string)(this["NotificationSmtpServer"])); }
            set { this["NotificationSmtpServer"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2525")]
        public int NotificationSmtpPort
        {
            get { return ((int)(this["NotificationSmtpPort"])); }
            set { this["NotificationSmtpPort"] = value; }
        }

        /// <summary>
        /// Cuenta de correo con que salen los avisos (también el remitente).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("satprocess@lorvavex.local")]
        public string NotificationEmailAccount
        {
            get { return ((string)(this["NotificationEmailAccount"])); }
            set { this["NotificationEmailAccount"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("satprocess")]
        public string NotificationEmailPassword
        {
            get { return ((string)(this["NotificationEmailPassword"])); }
            set { this["NotificationEmailPassword"] = value; }
        }

        /// <summary>
        /// Destinatarios de los avisos, separados por ';'. Vacío: no se envían.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string NotificationReceivers
        {
            get { return ((string)(this["NotificationReceivers"])); }
            set { this["NotificationReceivers"] = value; }
        }
    }
}
