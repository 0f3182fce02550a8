// Stand-in for Ufida.T.EAP.Aop.Util.ServiceMethodResvol, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop.Util
{
    public class ServiceMethodResvol
    {
        public static void UserCtrlCommitTrans()
        {
            throw new NotImplementedException();
        }

        public static void UserCtrlRollBackTrans()
        {
            throw new NotImplementedException();
        }
    }
}
