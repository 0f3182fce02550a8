// Stand-in for Ufida.T.EAP.Aop.Formula_VerifyFormulaEventHandler_New, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class Formula_VerifyFormulaEventHandler_New
    {
        public Formula_VerifyFormulaEventHandler_New()
        {
        }

        public Formula_VerifyFormulaEventHandler_New(Func<string, string> guider_verifyFormulaEventHandler)
        {
            throw new NotImplementedException();
        }
    }
}
