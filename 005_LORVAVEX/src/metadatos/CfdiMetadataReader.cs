using System;

namespace metadatos
{
    /// <summary>
    /// Lector de los metadatos del SAT: cada renglón es un MetadataInfo.
    /// </summary>
    public class CfdiMetadataReader
    {
        /// <summary>
        /// Metadatos de un CFDI.
        /// </summary>
        public class MetadataInfo
        {
            public string Uuid { get; set; }
            public string RfcEmisor { get; set; }
            public string NombreEmisor { get; set; }
            public string RfcReceptor { get; set; }
            public string NombreReceptor { get; set; }
            public decimal Monto { get; set; }
            public string EfectoComprobante { get; set; }
            public DateTime FechaEmision { get; set; }
            public DateTime FechaCertificacionSat { get; set; }
            public DateTime FechaCancelacion { get; set; }
        }
    }
}
