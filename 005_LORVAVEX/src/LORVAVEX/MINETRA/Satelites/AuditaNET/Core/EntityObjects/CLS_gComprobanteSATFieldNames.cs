/*
 * Names the columns of a comprobante row in two parallel sets: instance string properties, and
 * constants in DatabaseFieldNames that hold the same strings. Most names are the property name
 * plus a SAT suffix, but several differ. Id maps to Num_Doc. NoCertificadoSAT and SelloSAT map to
 * strings that also begin with SAT. CfdiRelacionadoTipoRelacion maps to TipoRelacionSAT. Meses,
 * Anio and the last few entries carry no suffix at all. Callers that read or build rows by name
 * must use these strings exactly as written.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    /// <summary>
    /// Stateless: every property is a getter that returns a literal, so creating an instance costs
    /// nothing and one instance can be shared.
    /// </summary>
    public class CLS_gComprobanteSATFieldNames
    {
        public string CantidadConLetra { get { return "CantidadConLetraSAT"; } }
        public string CondicionesDePago { get { return "CondicionesDePagoSAT"; } }
        public string Descuento { get { return "DescuentoSAT"; } }
        public string EmisorCalle { get { return "EmisorCalleSAT"; } }
        public string EmisorCodigoPostal { get { return "EmisorCodigoPostalSAT"; } }
        public string EmisorColonia { get { return "EmisorColoniaSAT"; } }
        public string EmisorEstado { get { return "EmisorEstadoSAT"; } }
        public string EmisorMunicipio { get { return "EmisorMunicipioSAT"; } }
        public string EmisorNoExterior { get { return "EmisorNoExteriorSAT"; } }
        public string EmisorPais { get { return "EmisorPaisSAT"; } }
        public string EmisorRazonSocial { get { return "EmisorRazonSocialSAT"; } }
        public string EmisorRFC { get { return "EmisorRFCSAT"; } }
        public string FechaTimbrado { get { return "FechaTimbradoSAT"; } }
        public string Folio { get { return "FolioSAT"; } }
        public string FormaDePago { get { return "FormaDePagoSAT"; } }
        /// <summary>
        /// Num_Doc differs in case from the NUM_DOC used by the detail and tax classes; whether
        /// that matters depends on how the caller compares names.
        /// </summary>
        public string Id { get { return "Num_Doc"; } }
        public string IdgMaestra { get { return "IdgMaestraSAT"; } }
        public string Iva { get { return "IvaSAT"; } }
        /// <summary>
        /// The property already ends in SAT, yet the column adds a SAT prefix as well as the
        /// suffix, giving SATNoCertificadoSAT.
        /// </summary>
        public string NoCertificadoSAT { get { return "SATNoCertificadoSAT"; } }
        public string ReceptorCalle { get { return "ReceptorCalleSAT"; } }
        public string ReceptorCodigoPostal { get { return "ReceptorCodigoPostalSAT"; } }
        public string ReceptorColonia { get { return "ReceptorColoniaSAT"; } }
        public string ReceptorEstado { get { return "ReceptorEstadoSAT"; } }
        public string ReceptorMunicipio { get { return "ReceptorMunicipioSAT"; } }
        public string ReceptorNoExterior { get { return "ReceptorNoExteriorSAT"; } }
        public string ReceptorPais { get { return "ReceptorPaisSAT"; } }
        public string ReceptorRazonSocial { get { return "ReceptorRazonSocialSAT"; } }
        public string ReceptorRFC { get { return "ReceptorRFCSAT"; } }
        public string SelloCFD { get { return "SelloCFDSAT"; } }
        /// <summary>
        /// SelloSAT returns SATSelloSAT, while SelloCFD on the line above returns SelloCFDSAT with
        /// only the suffix.
        /// </summary>
        public string SelloSAT { get { return "SATSelloSAT"; } }
        public string Serie { get { return "SerieSAT"; } }
        public string Subtotal { get { return "SubtotalSAT"; } }
        public string Total { get { return "TotalSAT"; } }
        public string UUID { get { return "UUIDSAT"; } }
        public string Confirmacion {  get { return "ConfirmacionSAT"; } }
        /// <summary>
        /// The column drops the CfdiRelacionado part and is just TipoRelacionSAT, unlike
        /// CfdiRelacionadoUUID, which keeps it.
        /// </summary>
        public string CfdiRelacionadoTipoRelacion { get { return "TipoRelacionSAT"; } }
        public string CfdiRelacionadoUUID { get { return "CfdiRelacionadoUUIDSAT"; } }
        public string ReceptorResidenciafiscal { get { return "ReceptorResidenciafiscalSAT"; } }
        public string ReceptorNumRegIdTrib { get { return "ReceptorNumRegIdTribSAT"; } }
        public string ReceptorUsoCFDI { get { return "ReceptorUsoCFDISAT"; } }
        /// <summary>
        /// From here down, only PeriodicidadSAT carries the suffix; Meses, Anio, Exportacion and
        /// the rest return their bare names.
        /// </summary>
        public string PeriodicidadSAT { get { return "PeriodicidadSAT"; } }
        public string Meses { get { return "Meses"; } }
        public string Anio { get { return "Anio"; } }
        /// <summary>
        /// The property named EmisorFacAtrAdquerente returns EmisorFacAtrAdquirente, the same
        /// string as the constant of that name; search by the string to find every use.
        /// </summary>
        public string EmisorFacAtrAdquerente { get { return "EmisorFacAtrAdquirente"; } }
        public string Exportacion { get { return "Exportacion"; } }
        public string DomicilioFiscalReceptor { get { return "DomicilioFiscalReceptor"; } }
        public string RegimenFiscalReceptor { get { return "RegimenFiscalReceptor"; } }
        /// <summary>
        /// Mirrors the properties one for one, ordered by identifiers first, then Emisor, then
        /// Receptor, then amounts and seals. A new column must be added to both sets.
        /// </summary>
        public class DatabaseFieldNames { 
            public const string Id = "Num_Doc";
            public const string IdgMaestra = "IdgMaestraSAT";
            public const string Serie = "SerieSAT";
            public const string Folio = "FolioSAT";
            public const string UUID = "UUIDSAT";
            public const string NoCertificadoSAT = "SATNoCertificadoSAT";
            /// <summary>
            /// FechaTimbradoSAT, SerieSAT, FolioSAT, UUIDSAT and the amount strings also appear in
            /// CLS_gMaestraSATFieldNames. Renaming one here does not rename the other.
            /// </summary>
            public const string FechaTimbrado = "FechaTimbradoSAT";
            public const string Confirmacion = "ConfirmacionSAT";
            public const string CfdiRelacionadoTipoRelacion = "TipoRelacionSAT";
            public const string CfdiRelacionadoUUID = "CfdiRelacionadoUUIDSAT";            
            /// <summary>
            /// The Emisor columns put the role first (EmisorRFCSAT), while
            /// CLS_gMaestraSATFieldNames uses RFCEmisorSAT, so the two are different strings.
            /// </summary>
            public const string EmisorRFC = "EmisorRFCSAT";
            public const string EmisorRazonSocial = "EmisorRazonSocialSAT";
            public const string EmisorCalle = "EmisorCalleSAT";
            public const string EmisorNoExterior = "EmisorNoExteriorSAT";
            public const string EmisorColonia = "EmisorColoniaSAT";
            public const string EmisorCodigoPostal = "EmisorCodigoPostalSAT";
            public const string EmisorMunicipio = "EmisorMunicipioSAT";
            public const string EmisorEstado = "EmisorEstadoSAT";
            public const string EmisorPais = "EmisorPaisSAT";
            public const string ReceptorRFC = "ReceptorRFCSAT";
            public const string ReceptorRazonSocial = "ReceptorRazonSocialSAT";
            public const string ReceptorCalle = "ReceptorCalleSAT";
            public const string ReceptorNoExterior = "ReceptorNoExteriorSAT";
            public const string ReceptorColonia = "ReceptorColoniaSAT";
            public const string ReceptorCodigoPostal = "ReceptorCodigoPostalSAT";
            public const string ReceptorMunicipio = "ReceptorMunicipioSAT";
            public const string ReceptorEstado = "ReceptorEstadoSAT";
            public const string ReceptorPais = "ReceptorPaisSAT";
            public const string ReceptorResidenciafiscal = "ReceptorResidenciafiscalSAT";
            public const string ReceptorNumRegIdTrib = "ReceptorNumRegIdTribSAT";
            public const string ReceptorUsoCFDI = "ReceptorUsoCFDISAT";
            public const string CondicionesDePago = "CondicionesDePagoSAT";
            public const string FormaDePago = "FormaDePagoSAT";
            public const string CantidadConLetra = "CantidadConLetraSAT";
            public const string Subtotal = "SubtotalSAT";
            public const string Descuento = "DescuentoSAT";
            /// <summary>
            /// IvaSAT is the only tax amount column in this set; the per-line Traslado and
            /// Retencion columns are in the detail class.
            /// </summary>
            public const string Iva = "IvaSAT";
            public const string Total = "TotalSAT";
            public const string SelloCFD = "SelloCFDSAT";
            public const string SelloSAT = "SATSelloSAT";
            public const string PeriodicidadSAT = "PeriodicidadSAT";
            public const string Meses = "Meses";
            public const string Anio = "Anio";
            /// <summary>
            /// This constant and the EmisorFacAtrAdquerente property both return
            /// EmisorFacAtrAdquirente.
            /// </summary>
            public const string EmisorFacAtrAdquirente = "EmisorFacAtrAdquirente";
            public const string Exportacion = "Exportacion";
            public const string DomicilioFiscalReceptor = "DomicilioFiscalReceptor";
            public const string RegimenFiscalReceptor = "RegimenFiscalReceptor";
        }
    }
}
