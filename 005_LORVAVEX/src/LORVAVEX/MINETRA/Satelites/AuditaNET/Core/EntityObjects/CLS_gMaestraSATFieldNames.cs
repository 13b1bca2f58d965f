/*
 * Gives the column names for the gMaestra rows, once as instance properties and once as constants
 * in DataBaseFieldName, with the same strings in both. Almost every column is the property name
 * plus a SAT suffix, so the exceptions are the entries to watch. Año maps to AnioSAT, TipoDeCambio
 * to TipoCambioSAT, FechaUltSAT to FechaActualizacionSAT and VersionCFDI to VersionSAT.
 * Observaciones1 through 5 map to ObservacionesSAT1 through 5. The property and constant sets hold
 * 51 entries each, in different orders.
 */
using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    /// <summary>
    /// Stateless: each property returns a fixed literal, so any instance gives the same answers and
    /// nothing needs initializing.
    /// </summary>
    public class CLS_gMaestraSATFieldNames
    {
        public string AgrupacionId { get { return "AgrupacionIdSAT"; } }
        public string Cancelado { get { return "CanceladoSAT"; } }
        public string ClaveNomina { get { return "ClaveNominaSAT"; } }
        /// <summary>
        /// Año is a legal C# identifier, but the column is spelled AnioSAT, so code that derives a
        /// column from the property name would not find it.
        /// </summary>
        public string Año { get { return "AnioSAT"; } }
        public string CanceladoContabilizado { get { return "CanceladoContabilizadoSAT"; } }
        public string FechaFacturacion { get { return "FechaFacturacionSAT"; } }
        public string FechaGeneracionPoliza { get { return "FechaGeneracionPolizaSAT"; } }
        public string FechaPago { get { return "FechaPagoSAT"; } }
        public string FechaTimbrado { get { return "FechaTimbradoSAT"; } }
        public string Folio { get { return "FolioSAT"; } }
        /// <summary>
        /// Num_doc, with a lower-case d, differs in case from Num_Doc in
        /// CLS_gComprobanteSATFieldNames and from NUM_DOC elsewhere; keep it exactly as written.
        /// </summary>
        public string ID { get { return "Num_doc"; } }
        public string IdPDF { get { return "IdPDFSAT"; } }
        public string Informacion { get { return "InformacionSAT"; } }
        public string IsValid { get { return "IsValidSAT"; } }
        public string Iva { get { return "IvaSAT"; } }
        public string Mes { get { return "MesSAT"; } }
        public string Moneda { get { return "MonedaSAT"; } }
        public string Origen { get { return "OrigenSAT"; } }
        public string PeriodicidadPago { get { return "PeriodicidadPagoSAT"; } }
        public string PolizaGenerada { get { return "PolizaGeneradaSAT"; } }
        public string RazonSocialEmisor { get { return "RazonSocialEmisorSAT"; } }
        public string RazonSocialReceptor { get { return "RazonSocialReceptorSAT"; } }
        /// <summary>
        /// This set puts the role last (RFCEmisorSAT, RazonSocialEmisorSAT), unlike the
        /// EmisorRFCSAT form in the comprobante set.
        /// </summary>
        public string RFCEmisor { get { return "RFCEmisorSAT"; } }
        public string RFCReceptor { get { return "RFCReceptorSAT"; } }
        public string Subtotal { get { return "SubtotalSAT"; } }
        public string Serie { get { return "SerieSAT"; } }
        public string TipoComprobante { get { return "TipoComprobanteSAT"; } }
        /// <summary>
        /// The column drops the De: TipoCambioSAT.
        /// </summary>
        public string TipoDeCambio { get { return "TipoCambioSAT"; } }
        public string TipoNomina { get { return "TipoNominaSAT"; } }
        public string Total { get { return "TotalSAT"; } }
        public string uuid { get { return "UUIDSAT"; } }
        /// <summary>
        /// XmlSAT is mixed case, unlike the all upper-case property name XML.
        /// </summary>
        public string XML { get { return "XmlSAT"; } }
        public string AcuseCancelado { get { return "AcuseCanceladoSAT"; } }
        public string Descuento { get { return "DescuentoSAT"; } }
        public string ISHPorcentaje { get { return "ISHPorcentajeSAT"; } }
        public string ISHImporte { get { return "ISHImporteSAT"; } }
        /// <summary>
        /// VersionCFDI pairs with the constant named Version; both return VersionSAT.
        /// </summary>
        public string VersionCFDI { get { return "VersionSAT"; } }
        public string FormaDePago { get { return "FormaDePagoSAT"; } }
        public string MetodoDePago { get { return "MetodoDePagoSAT"; } }
        /// <summary>
        /// EstatusSAT and FechaIniSAT already end in SAT, so each column is the property name
        /// itself, with no second suffix.
        /// </summary>
        public string EstatusSAT { get { return "EstatusSAT"; } }
        public string FechaIniSAT { get { return "FechaIniSAT"; } }
        /// <summary>
        /// FechaUltSAT returns FechaActualizacionSAT, so its column does not share the property's
        /// form.
        /// </summary>
        public string FechaUltSAT { get { return "FechaActualizacionSAT"; } }
        public string MontoPago { get { return "MontoPagoSAT"; } }
        public string FechaCancelacion { get { return "FechaCancelacionSAT"; } }
        public string FechaCambioEstatus { get { return "FechaCambioEstatusSAT"; } }
        public string LugarExpedicion { get { return "LugarExpedicionSAT"; } }
        /// <summary>
        /// The suffix comes before the digit, giving ObservacionesSAT1 rather than
        /// Observaciones1SAT; the same holds through ObservacionesSAT5.
        /// </summary>
        public string Observaciones1 { get { return "ObservacionesSAT1"; } }
        public string Observaciones2 { get { return "ObservacionesSAT2"; } }
        public string Observaciones3 { get { return "ObservacionesSAT3"; } }
        public string Observaciones4 { get { return "ObservacionesSAT4"; } }
        public string Observaciones5 { get { return "ObservacionesSAT5"; } }
        /// <summary>
        /// Matches the properties one for one but in a different order, starting with the
        /// identifiers. Any column added above must be added here too.
        /// </summary>
        public class DataBaseFieldName {
            public const string ID = "Num_doc";
            public const string IdPDF = "IdPDFSAT";
            public const string AgrupacionId = "AgrupacionIdSAT";
            public const string Año = "AnioSAT";
            public const string Mes = "MesSAT";
            public const string Cancelado = "CanceladoSAT";
            public const string FechaTimbrado = "FechaTimbradoSAT";
            public const string FechaFacturacion = "FechaFacturacionSAT";
            public const string Origen = "OrigenSAT";
            public const string uuid = "UUIDSAT";
            public const string Serie = "SerieSAT";
            public const string Folio = "FolioSAT";
            public const string RFCEmisor = "RFCEmisorSAT";
            public const string RFCReceptor = "RFCReceptorSAT";
            public const string RazonSocialEmisor = "RazonSocialEmisorSAT";
            public const string RazonSocialReceptor = "RazonSocialReceptorSAT";
            public const string Subtotal = "SubtotalSAT";
            public const string Iva = "IvaSAT";
            public const string Total = "TotalSAT";
            public const string XML = "XmlSAT";
            public const string TipoComprobante = "TipoComprobanteSAT";
            public const string Moneda = "MonedaSAT";
            public const string TipoDeCambio = "TipoCambioSAT";
            public const string Informacion = "InformacionSAT";
            public const string IsValid = "IsValidSAT";
            public const string ClaveNomina = "ClaveNominaSAT";
            public const string TipoNomina = "TipoNominaSAT";
            public const string PeriodicidadPago = "PeriodicidadPagoSAT";
            public const string FechaPago = "FechaPagoSAT";
            public const string PolizaGenerada = "PolizaGeneradaSAT";
            public const string FechaGeneracionPoliza = "FechaGeneracionPolizaSAT";
            public const string CanceladoContabilizado = "CanceladoContabilizadoSAT";
            public const string AcuseCancelado = "AcuseCanceladoSAT";
            public const string Descuento = "DescuentoSAT";
            public const string ISHPorcentaje = "ISHPorcentajeSAT";
            public const string ISHImporte = "ISHImporteSAT";
            /// <summary>
            /// The constant is named Version while the property is VersionCFDI; both return
            /// VersionSAT.
            /// </summary>
            public const string Version = "VersionSAT";
            public const string FormaDePago = "FormaDePagoSAT";
            public const string MetodoDePago = "MetodoDePagoSAT";
            public const string EstatusSAT = "EstatusSAT";
            public const string FechaIniSAT = "FechaIniSAT";
            public const string FechaUltSAT = "FechaActualizacionSAT";
            public const string MontoPago = "MontoPagoSAT";
            public const string FechaCancelacion = "FechaCancelacionSAT";
            public const string FechaCambioEstatus = "FechaCambioEstatusSAT";
            public const string LugarExpedicion = "LugarExpedicionSAT";
            public const string Observaciones1 = "ObservacionesSAT1";
            public const string Observaciones2 = "ObservacionesSAT2";
            public const string Observaciones3 = "ObservacionesSAT3";
            public const string Observaciones4 = "ObservacionesSAT4";
            public const string Observaciones5 = "ObservacionesSAT5";
        }
    }
}
