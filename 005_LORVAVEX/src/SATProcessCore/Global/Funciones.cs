namespace SATProcessCore.Global
{
    /// <summary>
    /// Funciones generales de SATProcess: las de ServerZeroCore (Windows, archivos, bitácora, ...).
    /// </summary>
    public class Funciones : ServerZeroCore.Global.Funciones
    {
    }
}
