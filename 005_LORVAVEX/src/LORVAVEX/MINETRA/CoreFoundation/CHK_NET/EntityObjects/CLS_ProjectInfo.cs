namespace LORVAVEX.MINETRA.CoreFoundation.CHK_NET.EntityObjects
{
    /// <summary>
    /// Proyecto (configuración) de Projects.sys como lo elige el usuario: su Id, su nombre y su clave.
    /// </summary>
    public class CLS_ProjectInfo
    {
        public int Id { get; set; }
        public string ConfigurationName { get; set; }
        public string ProjectKey { get; set; }
    }
}
