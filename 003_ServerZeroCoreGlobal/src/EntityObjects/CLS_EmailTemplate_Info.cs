namespace ServerZeroCore.EntityObjects
{
    /// <summary>
    /// Plantilla de un correo: asunto, cuerpo y destinatarios separados por ';'.
    /// </summary>
    public class CLS_EmailTemplate_Info
    {
        #region Properties
        public string Subject { get; set; }
        public string Receivers { get; set; }
        public string CC { get; set; }
        public string Body { get; set; }
        #endregion
    }
}
