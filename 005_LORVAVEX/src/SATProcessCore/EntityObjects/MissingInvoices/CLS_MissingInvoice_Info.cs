namespace SATProcessCore.EntityObjects.MissingInvoices
{
    /// <summary>
    /// CFDI faltante que se pide por su UUID; Downloaded cuando ya llegó.
    /// </summary>
    public class CLS_MissingInvoice_Info
    {
        public string UUID { get; set; }
        public bool Downloaded { get; set; }
    }
}
