// Stand-in for Ufida.T.SM.UIP.Util.SMHelper, which no part holds: written from its callers.

namespace Ufida.T.SM.UIP.Util
{
    public static class SMHelper
    {
        /// <summary>The text as a rule stores it: encoded so that a page's script can hold it as a string.</summary>
        public static string SerializeString(string text)
        {
            return System.Web.HttpUtility.JavaScriptStringEncode(text ?? string.Empty);
        }
    }
}
