// Stand-in for Ufida.T.EAP.Utils.Security.RequestChecker, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Utils.Security
{
    public class RequestChecker
    {
        /// <summary>The client's file name alone, without the folders that it names ('/' or '\\'), trimmed ("" where none is
        /// given); a name with characters that no path may hold is refused.</summary>
        public static string GetCleanFileName(string clientSideExcelName)
        {
            string name = (clientSideExcelName ?? string.Empty).Trim();
            name = name.Substring(name.LastIndexOfAny(new[] { '/', '\\' }) + 1).Trim();
            if (name.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0 || name.IndexOfAny(new[] { '<', '>', '|', '"', '*', '?' }) >= 0)
            {
                throw new ArgumentException("The file name holds characters that a path may not hold.", "clientSideExcelName");
            }
            return name;
        }

        public static void CheckIfFileNamePenetrate(string fileName)
        {
            throw new NotImplementedException();
        }
    }
}
