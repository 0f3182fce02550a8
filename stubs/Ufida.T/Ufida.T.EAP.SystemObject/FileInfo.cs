// Stand-in for Ufida.T.EAP.SystemObject.FileInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.SystemObject
{
    public class FileInfo
    {
        public string VoucherName { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }
        public int FileSize { get; set; }
        public string Creater { get; set; }
        public int DtoID { get; set; }
        public string FilePath { get; set; }
    }
}
