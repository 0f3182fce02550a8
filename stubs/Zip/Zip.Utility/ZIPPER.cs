// Stand-in for Zip.Utility.ZIPPER, which no part holds: written from its callers. Zips the named files (each under its
// own name) into FileNameZipped, through the framework's System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

namespace Zip.Utility
{
    public class ZIPPER
    {
        public string FolderToZIP { get; set; }
        public System.Collections.ArrayList FileNamesToZIP { get; set; }
        public string FileNameZipped { get; set; }

        /// <summary>Writes the zip FileNameZipped of the files FileNamesToZIP (a name without a folder is in FolderToZIP).</summary>
        public void ZipFiles()
        {
            using (ZipArchive zip = ZipFile.Open(Local(FileNameZipped), ZipArchiveMode.Create))
            {
                foreach (object name in FileNamesToZIP)
                {
                    string file = Local((string)name);
                    file = Path.IsPathRooted(file) ? file : Path.Combine(Local(FolderToZIP ?? string.Empty), file);
                    zip.CreateEntryFromFile(file, Path.GetFileName(file));
                }
            }
        }

        /// <summary>The path as this machine writes it (the pages join theirs with '\').</summary>
        private static string Local(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>Nothing stays open between the calls.</summary>
        public void Dispose()
        {
        }
    }
}
