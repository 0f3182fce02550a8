// Stand-in for Ufida.T.EAP.Aop.Formula_ClickFuncTypeEventHandler_New, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class Formula_ClickFuncTypeEventHandler_New
    {
        public Formula_ClickFuncTypeEventHandler_New()
        {
        }

        public Formula_ClickFuncTypeEventHandler_New(Func<object, string> guider_clickFuncTypeEventHandler)
        {
            throw new NotImplementedException();
        }
    }
}
