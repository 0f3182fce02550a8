// Stand-in for Ufida.T.GL.DTO.MultiColumnSet.MultiColumnSetController, which no part holds: written from its callers.
using System;

namespace Ufida.T.GL.DTO.MultiColumnSet
{
    public class MultiColumnSetController : System.Web.UI.UserControl
    {
        public dynamic Request { get; set; }

        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }

        public void AddControls(object webVoucher1)
        {
            throw new NotImplementedException();
        }
    }
}
