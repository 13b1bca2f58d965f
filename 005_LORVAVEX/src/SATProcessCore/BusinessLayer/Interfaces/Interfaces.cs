// Espacio de nombres que CLS_MonitorSolicitudesSat_BAL.DescargasEIntegridad importa; las interfaces que usa están en
// SATProcessCore.BusinessLayer.DownloadCenter.Interfaces: basta con que exista.
namespace SATProcessCore.BusinessLayer.Interfaces
{
}
