namespace SATProcessCore.Properties
{
    /// <summary>
    /// Configuración del servicio: se cambia en la sección applicationSettings de SATProcessService.exe.config.
    /// </summary>
    public sealed partial class Settings
    {
        /// <summary>
        /// Equipo del servidor de monitoreo ServerZero con que se registra el servicio.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public string ServerZeroHostName
        {
            get { return ((string)(this["ServerZeroHostName"])); }
        }

        /// <summary>
        /// Puerto del servidor ServerZero; 0 deja al servicio sin registrarse.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8095")]
        public int ServerZeroPort
        {
            get { return ((int)(this["ServerZeroPort"])); }
        }

        /// <summary>
        /// Milisegundos entre dos rondas del despachador del monitor de solicitudes (TaskCode.RequestMonitor).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10000")]
        public int RequestMonitorSleepTime
        {
            get { return ((int)(this["RequestMonitorSleepTime"])); }
        }

        /// <summary>
        /// Milisegundos que espera la verificación de cancelados antes de volver a correr (TaskCode.CanceledVerification).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300000")]
        public int CanceledVerificationSleepTime
        {
            get { return ((int)(this["CanceledVerificationSleepTime"])); }
        }

        /// <summary>
        /// Milisegundos que espera la revisión de integridad de las solicitudes antes de volver a correr (TaskCode.Integrity).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60000")]
        public int IntegritySleepTime
        {
            get { return ((int)(this["IntegritySleepTime"])); }
        }

        /// <summary>
        /// Milisegundos que espera la revisión de los documentos programados antes de volver a correr
        /// (TaskCode.ScheduledDocumentStatus).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60000")]
        public int ScheduledDocumentStatusSleepTime
        {
            get { return ((int)(this["ScheduledDocumentStatusSleepTime"])); }
        }
    }
}
