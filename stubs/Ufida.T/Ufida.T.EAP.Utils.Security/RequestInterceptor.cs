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

        public static string Base64Decode(string sValue, System.Text.Encoding uTF8)
        {
            throw new System.NotImplementedException();
        }

        public static string Base64Decode(string defprinter)
        {
            throw new System.NotImplementedException();
        }
    }
}
