namespace SATProcessCore.EntityObjects.Historics
{
    /// <summary>
    /// Incidencia de un histórico: el UUID y, cuando se descargó, el texto de su XML.
    /// </summary>
    public class CLS_Incidents_Info
    {
        public string UUID { get; set; }
        public string Xml { get; set; }
    }
}
