using System.ComponentModel;

namespace AZCopyStorage.Enums
{
    /// <summary>
    /// Estados de subida de archivo.
    /// Progress state of a transfer. InProcess is 0, so it is the default value.
    /// </summary>
    public enum StatusEnum
    {
        /// <summary>
        /// Description texts match the member names exactly.
        /// </summary>
        [Description("InProcess")]
        InProcess,

        [Description("Completed")]
        Completed,

        [Description("Failed")]
        Failed,        

        [Description("NotFound")]
        NotFound,
    }
}
