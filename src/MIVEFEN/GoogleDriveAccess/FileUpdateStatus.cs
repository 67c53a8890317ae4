namespace MIVEFEN.GoogleDriveAccess
{
    /// <summary>
    /// Update state of a TSV file.
    /// </summary>
    public enum FileUpdateStatus
    {
        Ready,
        Working,
        Error
    }
}
