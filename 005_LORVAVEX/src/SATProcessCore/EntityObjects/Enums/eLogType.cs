namespace SATProcessCore.EntityObjects.Enums
{
    /// <summary>
    /// Tipo de una entrada de bitácora.
    /// </summary>
    public enum eLogType
    {
        Information = 0,
        Warning = 1,
        Error = 2
    }

    /// <summary>
    /// Quién ve una entrada de bitácora: el usuario, o el usuario y soporte.
    /// </summary>
    public enum eLogLevel
    {
        User = 0,
        UserAndSupport = 1
    }
}
