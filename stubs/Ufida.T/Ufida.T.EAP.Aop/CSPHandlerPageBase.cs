// Stand-in for Ufida.T.EAP.Aop.CSPHandlerPageBase, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class CSPHandlerPageBase
    {
        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }
    }
}
