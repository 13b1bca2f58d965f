namespace LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks
{
    /// <summary>
    /// Datos de la empresa dueña de la base (libro gCompania).
    /// </summary>
    public class CLS_CompaniaInfo
    {
        public string Rfc { get; set; }
        public string RazonSocial { get; set; }
        public string NombreComercial { get; set; }
    }
}
