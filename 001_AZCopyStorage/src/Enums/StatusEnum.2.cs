namespace AZCopyStorage.Enums
{
    /// <summary>
    /// Progress state of a transfer. InProcess is 0, so it is the default value.
    /// </summary>
    public enum StatusEnum
    {
        InProcess,
        Completed,
        Failed
    }
}
