// Stand-in for Ufida.T.EAP.Data.MetaDataProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Data
{
    public class MetaDataProcessor
    {
        public static string GetProperty(string p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
