// Stand-in for Ufida.T.EAP.Utils.Security.RequestChecker, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Utils.Security
{
    public class RequestChecker
    {
        public static string GetCleanFileName(string clientSideExcelName)
        {
            throw new NotImplementedException();
        }

        public static void CheckIfFileNamePenetrate(string fileName)
        {
            throw new NotImplementedException();
        }
    }
}
