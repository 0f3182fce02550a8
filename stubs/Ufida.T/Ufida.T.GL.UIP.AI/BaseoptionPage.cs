// Stand-in for Ufida.T.GL.UIP.AI.BaseoptionPage, which no part holds: written from its callers.
using System;

namespace Ufida.T.GL.UIP.AI
{
    public class BaseoptionPage
    {
        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }

        protected virtual void CollectControls()
        {
            throw new NotImplementedException();
        }
    }
}
