/*
 * Holds one transferred tax row for a comprobante: tax name, rate, amount, factor type and base.
 * FieldNames pairs each property with a column of the same name, except Id.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    public class CLS_ImpuestosTrasladosInfo
    {
        public int Id { get; set; }
        public int IdComprobante { get; set; }
        public string impuesto { get; set; }
        public float tasa { get; set; }
        /// <summary>
        /// float keeps about seven significant digits, so 1234567.89 is stored as 1234567.875.
        /// </summary>
        public float importe { get; set; }
        public string tipoFactor { get; set; }
        public float Base { get; set; }
        public class FieldNames {
            public const string Id = "NUM_DOC";
            public const string IdComprobante = "IdComprobante";
            public const string impuesto = "impuesto";
            public const string tasa = "tasa";
            public const string importe = "importe";
            public const string tipoFactor = "tipoFactor";
            public const string Base = "Base";

        }
    }
}
