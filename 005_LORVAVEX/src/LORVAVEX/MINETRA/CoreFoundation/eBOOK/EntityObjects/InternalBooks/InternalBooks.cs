// Espacio de nombres que CLS_MonitorSolicitudesSat_BAL.2 importa sin usar ninguno de sus tipos: basta con que exista.
namespace LORVAVEX.MINETRA.CoreFoundation.eBOOK.EntityObjects.InternalBooks
{
}
