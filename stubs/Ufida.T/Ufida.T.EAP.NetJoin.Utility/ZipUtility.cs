// Stand-in for Ufida.T.EAP.NetJoin.Utility.ZipUtility, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.NetJoin.Utility
{
    public class ZipUtility
    {
        public System.Collections.ArrayList FileNamesToZIP { get; set; }
        public string FileNameZipped { get; set; }

        public void ZipFiles(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
