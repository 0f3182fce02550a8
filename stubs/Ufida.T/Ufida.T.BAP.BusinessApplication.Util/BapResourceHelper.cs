// Stand-in for Ufida.T.BAP.BusinessApplication.Util.BapResourceHelper, which no part holds: written from its callers.
using System;

using Ufida.T.MP.DTO;

namespace Ufida.T.BAP.BusinessApplication.Util
{
    public class BapResourceHelper
    {
        public static string GetGlobalResourceText(string p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
