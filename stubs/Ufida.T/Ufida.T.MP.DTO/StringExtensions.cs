// Stand-in for Ufida.T.MP.DTO.StringExtensions, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public static class StringExtensions
    {
        /// <summary>The value as a flag (a flag, 1 or 0, true or false), else the default given.</summary>
        public static bool ToBooleab(this object source, bool p0)
        {
            string text = Convert.ToString(source, System.Globalization.CultureInfo.InvariantCulture);
            bool flag;
            return text == "1" ? true : text == "0" ? false : bool.TryParse(text, out flag) ? flag : p0;
        }

        public static decimal GetValueOrDefault(this string source)
        {
            throw new NotImplementedException();
        }
    }
}
