// Stand-in for Ufida.T.MP.DTO.SelectFieldHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class SelectFieldHelper
    {
        public static string GetSelectField(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
