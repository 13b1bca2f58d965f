/*
 * Input for SAS generation; a non-blank RouteFolder makes the token directory-scoped.
 */
namespace AZCopyStorage.Entities
{
    public class BlobConfig
    {
        public string Connection { get; set; }
        public string ContainerName { get; set; }
        public string RouteFolder { get; set; }
    }
}
