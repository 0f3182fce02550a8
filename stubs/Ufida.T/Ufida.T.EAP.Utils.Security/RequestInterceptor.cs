// Stand-in for Ufida.T.EAP.Utils.Security.RequestInterceptor: whether a value from a request is plain data (letters,
// digits, '_', '-', '.' and '@'), with nothing that script or SQL could be made of.
using System.Text.RegularExpressions;

namespace Ufida.T.EAP.Utils.Security
{
    public static class RequestInterceptor
    {
        public static bool CheckCommonData(string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value, @"^[\w\-\.@]+$");
        }

        /// <summary>The text that a client sent encoded as Base64 in the given encoding.</summary>
        public static string Base64Decode(string sValue, System.Text.Encoding uTF8)
        {
            return uTF8.GetString(System.Convert.FromBase64String(sValue));
        }

        public static string Base64Decode(string defprinter)
        {
            return Base64Decode(defprinter, System.Text.Encoding.UTF8);
        }
    }
}
