/*
 * Declares an empty type with no members, so it holds no data.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    public class CLS_ImpuestoProductoInfo
    {
    }
    
}
