// Stand-in for Ufida.T.EAP.Aop.Formula_FuncSearchEventHandler_New, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class Formula_FuncSearchEventHandler_New
    {
        public Formula_FuncSearchEventHandler_New()
        {
        }

        public Formula_FuncSearchEventHandler_New(Func<string, string[]> guider_funcSearchEventHandler)
        {
            throw new NotImplementedException();
        }
    }
}
