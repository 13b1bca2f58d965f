using System.ComponentModel;

namespace AZCopyStorage.Enums
{
    /// <summary>
    /// The names must match the status text in the log word for word, apart from case. Parsing uses
    /// the names, not the Description values.
    /// Overall outcome of a copy job, None when not determined.
    /// </summary>
    public enum FinalJobStatusEnum
    {
        None,
        [Description("Completed")]
        Completed,
        [Description("CompletedWithSkipped")]
        CompletedWithSkipped,
        [Description("CompletedWithError")]
        CompletedWithError,
        CompletedWithErrors,
        [Description("Failed")]
        Failed,
        [Description("Cancelled")]
        Cancelled

    }
}
