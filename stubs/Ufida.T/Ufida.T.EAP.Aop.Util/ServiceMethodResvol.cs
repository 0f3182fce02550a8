// Stand-in for Ufida.T.EAP.Aop.Util.ServiceMethodResvol, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop.Util
{
    public class ServiceMethodResvol
    {
        public static void UserCtrlCommitTrans()
        {
            // The vouchers are kept in memory and saved as each call makes them: there is no open transaction to commit.
        }

        public static void UserCtrlRollBackTrans()
        {
            // As above: no transaction is open, so there is nothing to roll back.
        }
    }
}
