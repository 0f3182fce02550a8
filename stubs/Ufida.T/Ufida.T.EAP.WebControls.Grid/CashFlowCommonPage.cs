// Stand-in for Ufida.T.EAP.WebControls.Grid.CashFlowCommonPage, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.WebControls.Grid
{
    public class CashFlowCommonPage
    {
        public dynamic CurrentController { get; set; }

        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }

        protected virtual Dictionary<string, global::Lanmeria.EAP.TSystem.Web.UI.Control> CollectControls()
        {
            throw new NotImplementedException();
        }

        public void AddControls(object divGrid)
        {
            throw new NotImplementedException();
        }

        public global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ProcessPostData(System.Action<dynamic> p0)
        {
            throw new NotImplementedException();
        }
    }
}
