// Stand-in for Ufida.T.GL.UIP.AI.BaseSyncInfoPage, which no part holds: written from its callers.
using System;

namespace Ufida.T.GL.UIP.AI
{
    public class BaseSyncInfoPage : global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        protected virtual void CollectControls()
        {
        }
    }
}
