// Stand-in for Ufida.T.EAP.Aop.DataFileHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class DataFileHelper
    {
        public bool DecompressionWithoutDel(string zipPath, string zipExtractPath, string p2)
        {
            throw new NotImplementedException();
        }
    }
}
