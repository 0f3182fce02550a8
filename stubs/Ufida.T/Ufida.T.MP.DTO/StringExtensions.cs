// Stand-in for Ufida.T.MP.DTO.StringExtensions, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public static class StringExtensions
    {
        public static bool ToBooleab(this string source, bool p0)
        {
            throw new NotImplementedException();
        }

        public static decimal GetValueOrDefault(this string source)
        {
            throw new NotImplementedException();
        }
    }
}
