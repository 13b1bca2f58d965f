/*
 * Holds one retention tax row with its tax name and amount for a comprobante id. FieldNames gives
 * the column name paired with each property.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    public class CLS_ImpuestosRetencionesInfo
    {
        public int Id { get; set; }
        public int IdComprobante { get; set; }
        public string impuesto { get; set; }
        public float importe { get; set; }
        public class FieldNames { 
            /// <summary>
            /// Id maps to the column NUM_DOC, not to a column named Id.
            /// </summary>
            public const string Id = "NUM_DOC";
            public const string IdComprobante = "IdComprobante";
            public const string impuesto = "impuesto";
            public const string importe = "importe";
        }
        
    }
}
