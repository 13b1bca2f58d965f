namespace SATDownloaderCore.Classes
{
    /// <summary>
    /// Un XML descargado: nombre, ruta y el UUID de su timbre.
    /// </summary>
    public class FileDetail
    {
        public string Name { get; set; }
        public string FullName { get; set; }
        public string InternalUUID { get; set; }

        public FileDetail(string Name, string FullName, string InternalUUID)
        {
            this.Name = Name;
            this.FullName = FullName;
            this.InternalUUID = InternalUUID;
        }
    }
}
