// Espacio de nombres que CLS_MonitorSolicitudesSat_BAL.SolicitudesProgramadas importa; no usa ningún tipo de él: basta con que exista.
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.WS
{
}
