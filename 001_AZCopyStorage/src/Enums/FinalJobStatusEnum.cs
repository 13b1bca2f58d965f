namespace AZCopyStorage.Enums
{
    /// <summary>
    /// Overall outcome of a copy job, None when not determined.
    /// </summary>
    public enum FinalJobStatusEnum
    {
        None,
        Completed,
        CompletedWithErrors,
        CompletedWithSkipped
    }
}
