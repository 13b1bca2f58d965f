namespace ServerZeroCore.Properties
{
    /// <summary>
    /// Textos de ServerZero: origen y registro del visor de eventos donde escribe Funciones.Log.
    /// </summary>
    internal class Resources
    {
        internal static string EventSource
        {
            get { return "ServerZeroCore"; }
        }

        internal static string EventRegisterName
        {
            get { return "ServerZero"; }
        }
    }
}
