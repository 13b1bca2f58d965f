namespace LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects
{
    /// <summary>
    /// Renglón de la bitácora del marco (dbBitacora).
    /// </summary>
    public class CLS_BitacoraInfo
    {
        public enum eType
        {
            Log = 0,
            Error = 1
        }
    }
}
