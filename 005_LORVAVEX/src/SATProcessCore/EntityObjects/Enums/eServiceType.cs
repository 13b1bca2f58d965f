namespace SATProcessCore.EntityObjects.Enums
{
    /// <summary>
    /// Tipo de servicio a instalar; el asistente guarda el índice del combo y lo pasa al instalador por nombre.
    /// </summary>
    public enum eServiceType
    {
        PRODUCTIVO = 0,
        PRUEBAS = 1
    }
}
