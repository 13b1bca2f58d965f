namespace AZCopyStorage.ConfigBlob.Entities
{
    /// <summary>
    /// Filter for the settings lookup; FieldName and UserName are escaped before going into the
    /// query.
    /// </summary>
    public class FilterConnection
    {
        /// <summary>
        /// Id del libro
        /// </summary>
        public int BookId { get; set; }

        /// <summary>
        /// Solicitud que se esta realizando
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// Usuario que logueado
        /// </summary>
        public string UserName { get; set; }
    }
}
