// Stand-in for Ufida.T.EAP.Aop.ReportUtility, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class ReportUtility
    {
        public static bool Distrubuted()
        {
            throw new NotImplementedException();
        }
    }
}
