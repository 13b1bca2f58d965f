namespace SATProcessCore.EntityObjects.Permissions
{
    /// <summary>
    /// Proyecto (empresa) con su nombre, su clave y las cadenas de conexión a sus bases, tomados de Projects.sys.
    /// </summary>
    public class Project
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Key { get; set; }
        /// <summary>Base eBook de la empresa (llaves Ebook*).</summary>
        public string EbookConnectionString { get; set; }
        /// <summary>Base de contraseñas (llaves Password*).</summary>
        public string PasswordConnectionString { get; set; }
        /// <summary>Base Estuder (llaves Estuder*).</summary>
        public string EstuderConnectionString { get; set; }
    }
}
