// Stand-in for Ufida.T.EAP.Utils.TDataType: checks of the form of a value.
using System.Text.RegularExpressions;

namespace Ufida.T.EAP.Utils
{
    public static class TDataType
    {
        public static bool IsEmail(string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>True for digits only, at least one.</summary>
        public static bool IsNumericData(string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value, @"^[0-9]+$");
        }
    }
}
