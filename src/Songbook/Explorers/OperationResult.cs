namespace SongBook.Explorers
{
    /// <summary>
    /// The outcome of an explorer operation. orEntryExit means ".." was asked for at the root:
    /// the caller leaves the explorer.
    /// </summary>
    public enum OperationResult
    {
        orOk,
        orEntryExit,
        orEntryNotFound,
        orEntryReadError
    }
}
