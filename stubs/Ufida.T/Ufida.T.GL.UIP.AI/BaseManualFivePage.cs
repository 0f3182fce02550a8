// Stand-in for Ufida.T.GL.UIP.AI.BaseManualFivePage, which no part holds: written from its callers.
using System;

namespace Ufida.T.GL.UIP.AI
{
    public class BaseManualFivePage : global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        protected virtual void CollectControls()
        {
        }
    }
}
