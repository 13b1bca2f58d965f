using SATProcessCore.EntityObjects.Enums;
using System;

namespace SATProcessCore.EntityObjects.SATProcess
{
    /// <summary>
    /// Cuadre de un día: comprobantes que dicen los metadatos contra los CFDI descargados (renglón de dbCuadresDiarios).
    /// </summary>
    public class CLS_CuadreDiario_Info
    {
        public DateTime Fecha { get; set; }
        public eMissingInvoiceType TipoComprobantesFaltantes { get; set; }
        /// <summary>0 faltan comprobantes del tipo TipoComprobantesFaltantes; 1 el día cuadra.</summary>
        public int Estatus { get; set; }
        public int EmitidasMeta { get; set; }
        public int EmitidasCFDI { get; set; }
        public int DiferenciaEmitidasMetaVsCFDI { get; set; }
        public int RecibidasMeta { get; set; }
        public int RecibidasCFDI { get; set; }
        public int DiferenciaRecibidasMetaVsCFDI { get; set; }
    }
}
