// Stand-in for Ufida.T.BAP.Web.Util.PagePreConditionManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Util
{
    public class PagePreConditionManager
    {
        public static string OnbeforcreatetabTemplate { get; set; }
    }
}
