namespace SATDownloaderCore.Entities
{
    /// <summary>
    /// Respuesta de una opción al anfitrión: éxito, mensaje y datos (XML de DataSet).
    /// </summary>
    public class ServerZeroResponse
    {
        public bool OK { get; set; }
        public string Description { get; set; }
        public string Data { get; set; }
    }
}
