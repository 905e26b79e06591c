/*
 * Base for song-source browsers. Subclasses keep a current position in EntryPath, move it, list
 * its entries and read a song into a ref string, reporting through OperationResult.
 */
using System.Collections.Generic;

namespace SongBook.Explorers
{
    abstract class AbstractExplorer
    {
        protected const string ZipExtensionSign = ".ZIP";
        protected const string SongExtensionSign = ".TXT";

        protected string EntryPath = "";

        protected AbstractExplorer()
        {
        }

        public abstract OperationResult ChangeEntryPath(string Entry);
        public abstract List<EntryDescription> GetEntries();
        public abstract OperationResult ReadFile(string FileName, ref string Text);

        public abstract string GetEntryPath();
    }
}
