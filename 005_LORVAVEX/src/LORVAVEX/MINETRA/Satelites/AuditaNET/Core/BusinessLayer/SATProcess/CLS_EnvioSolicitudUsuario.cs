using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using SATProcessCore.BusinessLayer.SATWSProcess;
using SATProcessCore.EntityObjects.SATWSProcess;
using System;
using System.Data;
using System.Linq;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess
{
    /// <summary>
    /// Envío de las solicitudes de un usuario; aquí, el registro de los comprobantes por día que trae una descarga.
    /// </summary>
    public class CLS_EnvioSolicitudUsuario
    {
        private readonly string ConnectionString;
        private readonly string CentralConnectionString;

        public CLS_EnvioSolicitudUsuario(string ConnectionString, string CentralConnectionString)
        {
            this.ConnectionString = ConnectionString;
            this.CentralConnectionString = CentralConnectionString;
        }

        /// <summary>
        /// Deja en dbSatCfdiDiario la cantidad de comprobantes de cada día de los metadatos (por FechaEmision) dentro del
        /// periodo de la solicitud, del tipo de la solicitud; ByWebScraping registra cómo se verificó.
        /// </summary>
        public void SaveCfdiDiario(DataTable Metadata, CLS_SolicitudUsuario_Info Solicitud, bool Replace)
        {
            CLS_SatCfdiDiario_BAL dailyBAL = new CLS_SatCfdiDiario_BAL(ConnectionString);
            int tipo = (int)Solicitud.TipoComprobante;
            foreach (var day in Metadata.Rows.Cast<DataRow>().Where(x => x["FechaEmision"] != DBNull.Value)
                .Select(x => Convert.ToDateTime(x["FechaEmision"])).Where(x => x >= Solicitud.FechaInicial && x <= Solicitud.FechaFinal).GroupBy(x => x.Date))
            {
                CLS_SatCfdiDiarioInfo daily = dailyBAL.GetDaily(day.Key, tipo) ?? new CLS_SatCfdiDiarioInfo { Fecha = day.Key, TipoComprobante = (CLS_SatCfdiDiarioInfo.Tipo)tipo };
                daily.Cantidad = Replace ? day.Count() : daily.Cantidad + day.Count();
                if (Solicitud.ByWebScraping)
                    daily.VerificadoCon = CLS_SatCfdiDiarioInfo.MetodoVerificacion.WebScraping;
                dailyBAL.Save(daily);
            }
        }
    }
}
