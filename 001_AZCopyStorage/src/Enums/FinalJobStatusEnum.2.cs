using System.ComponentModel;

namespace AZCopyStorage.Enums
{
    /// <summary>
    /// The names must match the status text in the log word for word, apart from case. Parsing uses
    /// the names, not the Description values.
    /// </summary>
    public enum FinalJobStatusEnum
    {
        [Description("Completed")]
        Completed,
        [Description("CompletedWithSkipped")]
        CompletedWithSkipped,
        [Description("CompletedWithError")]
        CompletedWithError,
        [Description("Failed")]
        Failed,
        [Description("Cancelled")]
        Cancelled

    }
}
