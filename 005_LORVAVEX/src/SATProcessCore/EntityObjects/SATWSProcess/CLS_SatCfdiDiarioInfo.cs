using System;

namespace SATProcessCore.EntityObjects.SATWSProcess
{
    /// <summary>
    /// Comprobantes descargados en un día de un tipo (renglón de dbSatCfdiDiario).
    /// </summary>
    public class CLS_SatCfdiDiarioInfo
    {
        /// <summary>0 emitidos, 1 recibidos (los otros nombres con que lo escriben sus llamadores valen lo mismo).</summary>
        public enum Tipo
        {
            Emitidos = 0,
            Recibidos = 1,
            Emitido = Emitidos,
            Recibido = Recibidos,
            Expedidos = Emitidos
        }

        public DateTime Fecha { get; set; }
        public Tipo TipoComprobante { get; set; }
        public int Cantidad { get; set; }
        /// <summary>Algún momento del día tuvo más de 500 comprobantes (el portal parte la consulta).</summary>
        public bool MasQuinientos { get; set; }
        public MetodoVerificacion VerificadoCon { get; set; }

        /// <summary>Cómo se verificó la cantidad del día.</summary>
        public enum MetodoVerificacion
        {
            WebService = 0,
            WebScraping = 1
        }
    }
}
