// Stand-in for Ufida.T.BAP.Web.Navigator.NavigatorStepHelper, which no part holds: written from its callers.
using System.Text.RegularExpressions;

namespace Ufida.T.BAP.Web.Navigator
{
    public class NavigatorStepHelper
    {
        /// <summary>Whether the navigator's name holds a character other than letters, digits, '_' and '-' (one that would
        /// change the XPath query that the name is put in).</summary>
        public static bool IsHasSpecialChar(string nav)
        {
            return !Regex.IsMatch(nav ?? string.Empty, @"^[A-Za-z0-9_\-]*$");
        }
    }
}
