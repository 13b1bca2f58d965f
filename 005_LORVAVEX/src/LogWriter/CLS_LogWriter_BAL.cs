namespace LogWriter
{
    /// <summary>
    /// Escritor de bitácora del marco. Los archivos que lo importan (<c>using static</c>) no llaman ninguno de sus
    /// miembros: escriben con Funciones.Log.
    /// </summary>
    public static class CLS_LogWriter_BAL
    {
    }
}
