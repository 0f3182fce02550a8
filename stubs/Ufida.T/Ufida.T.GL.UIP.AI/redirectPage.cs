// Stand-in for Ufida.T.GL.UIP.AI.redirectPage, which no part holds: written from its callers.
using System;

namespace Ufida.T.GL.UIP.AI
{
    public class redirectPage : global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        protected virtual void CollectControls()
        {
        }
    }
}
