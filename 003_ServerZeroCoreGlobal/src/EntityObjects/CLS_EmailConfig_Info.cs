namespace ServerZeroCore.EntityObjects
{
    /// <summary>
    /// Configuración de la cuenta de correo de salida (servidor SMTP).
    /// </summary>
    public class CLS_EmailConfig_Info
    {
        #region Properties
        public string Server { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// Cuenta de correo; también es la dirección del remitente.
        /// </summary>
        public string Login { get; set; }
        public string Password { get; set; }
        public bool EnableSSL { get; set; }
        #endregion
    }
}
