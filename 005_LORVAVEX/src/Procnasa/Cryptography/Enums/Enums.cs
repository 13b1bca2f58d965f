namespace Procnasa.Cryptography.Enums
{
    /// <summary>
    /// Enumeraciones de cifrado del marco. CLS_MonitorSolicitudesSat_BAL.CompletarProgramadas la importa con using static sin usar
    /// ninguna: basta con que la clase exista.
    /// </summary>
    public static class Enums
    {
    }
}
