namespace SATProcessCore.Properties
{
    public sealed partial class Settings
    {
        /// <summary>
        /// Dirección del servicio web de descarga masiva del SAT (y de la descarga de documentos del portal).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8096/")]
        public string SATDescargaMasivaURL
        {
            get { return ((string)(this["SATDescargaMasivaURL"])); }
        }
    }
}
