// Stand-in for Ufida.T.UIP.Util.PagePreConditionManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP.Util
{
    public class PagePreConditionManager
    {
        public void Validate(string requestUrl, string menuCode)
        {
            throw new NotImplementedException();
        }

        public static string OnbeforcreatetabTemplate { get; set; }
    }
}
