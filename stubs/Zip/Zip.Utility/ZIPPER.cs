// Stand-in for Zip.Utility.ZIPPER, which no part holds: written from its callers.
using System;

namespace Zip.Utility
{
    public class ZIPPER
    {
        public string FolderToZIP { get; set; }
        public System.Collections.ArrayList FileNamesToZIP { get; set; }
        public string FileNameZipped { get; set; }

        public void ZipFiles()
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
    }
}
