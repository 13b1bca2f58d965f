// Espacio de nombres que CLS_MonitorSolicitudesSat_BAL.CompletarProgramadas importa sin usar ninguno de sus tipos: basta con que exista.
namespace SATProcessCore.BusinessLayer.Implementation.DownloadCenter
{
}
