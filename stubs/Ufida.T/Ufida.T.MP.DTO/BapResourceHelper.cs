// Stand-in for Ufida.T.MP.DTO.BapResourceHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class BapResourceHelper
    {
        public static string GetGlobalResourceText(string p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
