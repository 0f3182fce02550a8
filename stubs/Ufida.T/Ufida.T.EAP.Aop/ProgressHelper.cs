// Stand-in for Ufida.T.EAP.Aop.ProgressHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class ProgressHelper
    {
        public static dynamic Create(string userID, string templateName, string templateName2)
        {
            throw new NotImplementedException();
        }

        public static dynamic Get(string userID, string templateName)
        {
            throw new NotImplementedException();
        }

        public static void RemoveAtOnce(string userID, string templateName)
        {
            throw new NotImplementedException();
        }
    }
}
