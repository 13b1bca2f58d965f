// Espacio de nombres que CLS_MonitorSolicitudesSat_BAL.DescargasEIntegridad importa sin usar ninguno de sus tipos: basta con que exista.
namespace LORVAVEX.MINETRA.CoreFoundation.eBOOK.EntityObjects.InternalBooks
{
}
