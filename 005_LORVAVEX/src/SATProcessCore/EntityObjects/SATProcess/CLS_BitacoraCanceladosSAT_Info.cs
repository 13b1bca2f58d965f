using System;

namespace SATProcessCore.EntityObjects.SATProcess
{
    /// <summary>
    /// Renglón del libro BitacoraCanceladosSAT: un CFDI que la verificación encontró cancelado, con el documento
    /// programado que lo encontró y si ya se avisó (Sent).
    /// </summary>
    public class CLS_BitacoraCanceladosSAT_Info
    {
        public int ID { get; set; }
        public string RFCEmisor { get; set; }
        public string RazonSocialEmisor { get; set; }
        public string RFCReceptor { get; set; }
        public string RazonSocialReceptor { get; set; }
        public string TipoComprobante { get; set; }
        public string Serie { get; set; }
        public string Folio { get; set; }
        public string UUID { get; set; }
        public decimal Total { get; set; }
        public DateTime FechaEmision { get; set; }
        public DateTime FechaTimbrado { get; set; }
        public DateTime FechaCancelacion { get; set; }
        public bool Visto { get; set; }
        public DateTime FechaVisto { get; set; }
        public string VistoPor { get; set; }
        public int SchedulingDocumentId { get; set; }
        public bool Sent { get; set; }
    }
}
