/*
 * Maps each detail property to its column name in two forms that hold the same strings. The
 * instance properties need an object and are read at run time. The nested DataBaseFieldName
 * constants are compiled into any code that uses them. The Tras_ and Ret_ entries name the
 * TrasladoX and RetencionX columns, alongside the product and amount columns of the same row.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    /// <summary>
    /// Has no access modifier, so it is internal and only code in the same assembly can reach it or
    /// its nested constants. Nothing ties the properties to DataBaseFieldName, so the two sets must
    /// be kept in step by hand.
    /// </summary>
    class CLS_gComprobanteDetalleSATFieldNames
    {
        public string Cantidad { get { return "Cantidad"; } }
        /// <summary>
        /// ComprobanteId maps to NUM_DOC, the same string the tax classes use for their own Id.
        /// </summary>
        public string ComprobanteId { get { return "NUM_DOC"; } }
        public string Descripcion { get { return "Descripcion"; } }
        public string Importe { get { return "Importe"; } }
        /// <summary>
        /// noIdentificacion, unidad and valorUnitario start in lower case, unlike the other
        /// columns; keep that case, because any caller that compares names exactly depends on it.
        /// </summary>
        public string NoIdentificacion { get { return "noIdentificacion"; } }
        public string Unidad { get { return "unidad"; } }
        public string ValorUnitario { get { return "valorUnitario"; } }
        /// <summary>
        /// Id maps to IdDet, because NUM_DOC is already taken by ComprobanteId in this set.
        /// </summary>
        public string Id { get { return "IdDet"; } }        
        public string Clave { get { return "ClaveProducto"; } }
        public string ClaveProdServ { get { return "ClaveProdServ"; } }
        public string ClaveUnidad { get { return "ClaveUnidad"; } }
        /// <summary>
        /// DescuentoC returns DescuentoConcepto, and Clave returns ClaveProducto, so the column
        /// cannot be worked out from the property name.
        /// </summary>
        public string DescuentoC { get { return "DescuentoConcepto"; } }
        public string Tras_Base { get { return "TrasladoBase"; } }
        public string Tras_Impuesto { get { return "TrasladoImpuesto"; } }
        public string Tras_TipoFactor { get { return "TrasladoTipoFactor"; } }
        public string Tras_TasaoCuota { get { return "TrasladoTasaoCuota"; } }
        public string Tras_Importe { get { return "TrasladoImporte"; } }
        /// <summary>
        /// The word order is reversed here: Tras_Iva returns IvaTraslado, not TrasladoIva, and
        /// Tras_IEPS returns IEPSTraslado.
        /// </summary>
        public string Tras_Iva { get { return "IvaTraslado"; } }
        public string Tras_IEPS { get { return "IEPSTraslado"; } }
        public string Ret_Base { get { return "RetencionBase"; } }
        public string Ret_Impuesto { get { return "RetencionImpuesto"; } }
        public string Ret_TipoFactor { get { return "RetencionTipoFactor"; } }
        public string Ret_TasaoCuota { get { return "RetencionTasaoCuota"; } }
        public string Ret_Importe { get { return "RetencionImporte"; } }
        public string ObjetoImp { get { return "ObjetoImp"; } }
        public string ClaveGuidDet { get { return "ClaveGuidDet"; } }
        public string NumeroPedimento { get { return "NumeroPedimento"; } }
        /// <summary>
        /// The constructor is empty and the getters return literals, so instances hold no state and
        /// any two give the same answers.
        /// </summary>
        public CLS_gComprobanteDetalleSATFieldNames()
        {

        }
        /// <summary>
        /// Holds the same 27 strings as the properties above, so a column rename must be made in
        /// both places. Because they are const, the values are copied into callers at compile time,
        /// and a caller built against an older value keeps it until rebuilt.
        /// </summary>
        public class DataBaseFieldName {
            public const string Id = "IdDet";
            public const string ComprobanteId = "NUM_DOC";
            public const string Importe = "Importe";
            public const string Cantidad = "Cantidad";
            public const string Descripcion = "Descripcion";
            public const string NoIdentificacion = "noIdentificacion";
            public const string Unidad = "unidad";
            public const string ValorUnitario = "valorUnitario";
            public const string Clave = "ClaveProducto";
            public const string ClaveProdServ = "ClaveProdServ";
            public const string ClaveUnidad = "ClaveUnidad";
            public const string DescuentoC = "DescuentoConcepto";
            public const string Tras_Base = "TrasladoBase";
            public const string Tras_Impuesto = "TrasladoImpuesto";
            public const string Tras_TipoFactor = "TrasladoTipoFactor";
            public const string Tras_TasaoCuota = "TrasladoTasaoCuota";
            public const string Tras_Importe = "TrasladoImporte";
            public const string Tras_Iva = "IvaTraslado";
            public const string Tras_IEPS = "IEPSTraslado";
            public const string Ret_Base = "RetencionBase";
            public const string Ret_Impuesto = "RetencionImpuesto";
            public const string Ret_TipoFactor = "RetencionTipoFactor";
            public const string Ret_TasaoCuota = "RetencionTasaoCuota";
            public const string Ret_Importe = "RetencionImporte";
            public const string ObjetoImp = "ObjetoImp";
            public const string ClaveGuidDet = "ClaveGuidDet";
            public const string NumeroPedimento = "NumeroPedimento";
            /// <summary>
            /// Reading the constants never needs this constructor, because const members are
            /// reached through the type.
            /// </summary>
            public DataBaseFieldName()
            {

            }
        }
    }
}
