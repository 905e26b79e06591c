namespace SongBook.Explorers
{
    /// <summary>
    /// What an explorer entry is. etFolder comes first, so an entry whose type was never set
    /// reads as a folder.
    /// </summary>
    public enum EntryType
    {
        etFolder,
        etFile,
        etZIPFile
    }
}
