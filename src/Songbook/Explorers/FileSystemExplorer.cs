/*
 * Browses song files on disk below a root folder, either one that is passed in or a data folder
 * beside the executable. EntryPath holds the position relative to the root and is either empty or
 * ends with a separator. ChangeEntryPath moves into a subfolder, or up with "..", and GetEntries
 * lists the current folder, classifying each entry by a .ZIP or .TXT mark in its name. ReadFile
 * takes a name without its extension, as GetEntries returns it, and reads that song as code page
 * 1251 text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace SongBook.Explorers
{
    class FileSystemExplorer : AbstractExplorer
    {
        // The platform's separator: a backslash on the device.
        static readonly Char Separator = Path.DirectorySeparatorChar;

        /// <summary>
        /// Paths are built by plain concatenation with EntryPath, so this root must end with a
        /// separator.
        /// </summary>
        private string BeginEntryPath = "";
        
        public FileSystemExplorer(string beginentrypath)
        {
            BeginEntryPath = beginentrypath;
        }

        public FileSystemExplorer()
        {
            BeginEntryPath = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
            // The root is the data folder beside the executable. The module path is cut after its
            // last directory separator, so "\Apps\SongBook.exe" gives "\Apps\data\".
            BeginEntryPath = BeginEntryPath.Substring(0, BeginEntryPath.LastIndexOf(Separator) + 1) + "data" + Separator;
        }

        public string GetFullEntryPath
        {
            get { return BeginEntryPath + EntryPath; }
        }

        public override OperationResult ChangeEntryPath(string Entry)
        {
            
            if (Entry == "..")
            {
                // Already at the root: nothing is changed, and orEntryExit reports that there is
                // no level to go up to.
                if ( (EntryPath.LastIndexOf(Separator) < 0) || (EntryPath.Length == 0))
                {
                    return OperationResult.orEntryExit;
                }
                // The trailing separator is dropped, then the path is cut after the previous one,
                // so "A\B\" becomes "A\" and "A\" becomes "".
                EntryPath = EntryPath.Remove(EntryPath.Length - 1, 1);
                if (EntryPath.LastIndexOf(Separator) < 0)
                {
                    EntryPath = "";
                }
                else
                {
                    EntryPath = EntryPath.Substring(0, EntryPath.LastIndexOf(Separator) + 1);
                }
            }
            else
            {
                // The target must be an existing directory under the current position; otherwise
                // EntryPath is left unchanged.
                if (!Directory.Exists(BeginEntryPath + EntryPath + Entry))
                {
                    return OperationResult.orEntryNotFound;
                }
                EntryPath = EntryPath + Entry + Separator;
            }

            return OperationResult.orOk;
        }

        public override List<EntryDescription> GetEntries()
        {
            List<EntryDescription> result = new List<EntryDescription>();
            
            string SearchPathEntryPath = BeginEntryPath + EntryPath;
            
            try
            {
                string[] FileList = Directory.GetFileSystemEntries(SearchPathEntryPath);

                string EntryName;
                string UpEntryName;
                int extensionSignPosition;
                EntryDescription newEntry;

                foreach (string File in FileList)
                {
                    // Strips the search folder prefix, leaving only the entry's own name.
                    EntryName = File.Substring(SearchPathEntryPath.Length, File.Length - SearchPathEntryPath.Length);
                    UpEntryName = EntryName.ToUpper();
                    newEntry = new EntryDescription();

                    // Names are upper-cased, so the match ignores case, and the name is cut at the
                    // first ".ZIP" anywhere in it: "Rock.zip" gives "Rock" as etZIPFile. Names
                    // with neither mark, including other files, are treated as folders.
                    extensionSignPosition = UpEntryName.IndexOf(ZipExtensionSign);
                    if (extensionSignPosition >= 0)
                    {
                        EntryName = EntryName.Substring(0, extensionSignPosition);
                        newEntry.type = EntryType.etZIPFile;
                    }
                    else
                    {
                        extensionSignPosition = UpEntryName.IndexOf(SongExtensionSign);
                        if (extensionSignPosition >= 0)
                        {
                            EntryName = EntryName.Substring(0, extensionSignPosition);
                            newEntry.type = EntryType.etFile;
                        }
                        else 
                        {
                            newEntry.type = EntryType.etFolder;
                        }
                    }
                    newEntry.Name = EntryName;
                    result.Add(newEntry);    
                }            
            }
            catch (Exception exc)
            {
                // On failure the list holds a single entry whose Name carries the error message
                // and whose type is left at its default.
                result.Clear();
                EntryDescription ed = new EntryDescription();
                ed.Name = "FileExplorer GetEntries() " + exc.Message;
                result.Add(ed);
                
            }
            
            return result;
        }

        public override OperationResult ReadFile(string FileName, ref string Text)
        {
            // Adds back the extension that GetEntries stripped from song names.
            FileName = FileName + SongExtensionSign;
            
            try
            {
                using (StreamReader StreamRead = new StreamReader(BeginEntryPath + EntryPath + FileName, Encoding.GetEncoding(1251)))
                    Text = StreamRead.ReadToEnd();
            }
            catch (Exception exc)
            {
                // On failure Text carries the error message instead of the song.
                Text = "FileEplorer GetFile() " + exc.Message;
                return OperationResult.orEntryReadError;
            }

            return OperationResult.orOk;
        }

        public override string GetEntryPath()
        {
            return EntryPath;
        }
    }
}
