using System;
using System.Collections.Generic;

namespace SATProcessCore.EntityObjects.CLS_Notificacion
{
    /// <summary>
    /// Resumen de cancelados de un proyecto para el aviso: su nombre, el total y los renglones de detalle.
    /// </summary>
    public class CLS_ResumenCancelados_Info
    {
        public string Proyecto { get; set; }
        public string Total { get; set; }
        public List<CLS_InformacionCancelados_Info> Datos { get; set; }
    }

    /// <summary>
    /// Renglón de detalle del resumen: descripción, total y los CFDI que cuenta (null si no hay).
    /// </summary>
    public class CLS_InformacionCancelados_Info
    {
        public string Descripcion { get; set; }
        public string Totales { get; set; }
        public List<CLS_UUIDCancelado_Info> Cancelados { get; set; }

        public CLS_InformacionCancelados_Info()
        {
        }

        public CLS_InformacionCancelados_Info(string Descripcion, string Totales, List<CLS_UUIDCancelado_Info> Cancelados)
        {
            this.Descripcion = Descripcion;
            this.Totales = Totales;
            this.Cancelados = Cancelados;
        }
    }

    /// <summary>
    /// Un CFDI cancelado del resumen.
    /// </summary>
    public class CLS_UUIDCancelado_Info
    {
        public string UUID { get; set; }
        public string RFCEmisor { get; set; }
        public string RFCReceptor { get; set; }
        public DateTime FechaEmision { get; set; }
        public DateTime FechaCancelacion { get; set; }
        public decimal Total { get; set; }
    }
}
