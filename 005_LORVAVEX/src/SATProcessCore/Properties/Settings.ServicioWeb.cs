namespace SATProcessCore.Properties
{
    public sealed partial class Settings
    {
        /// <summary>
        /// Dirección del servicio web al que se exportan los documentos programados que terminaron con errores
        /// (CLS_StandardSchedulingDocument.SaveWSScheduledDocumentAsync).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8098/api/ScheduledDocuments")]
        public string ScheduledDocumentWSURL
        {
            get { return ((string)(this["ScheduledDocumentWSURL"])); }
        }
    }
}
