namespace LORVAVEX.PROCNASA.Classes
{
    /// <summary>
    /// Usuario del sistema (tabla de contraseñas).
    /// </summary>
    public class CLS_USUARIO
    {
        #region Properties
        public string Iniciales { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        #endregion
    }
}
