// Stand-in for Ufida.T.GL.UIP.SummarySet.SummarySetController, which no part holds: written from its callers.
using System;

namespace Ufida.T.GL.UIP.SummarySet
{
    public class SummarySetController
    {
        public dynamic Page { get; set; }

        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }

        public void AddControls(object themeName)
        {
            throw new NotImplementedException();
        }

        public void InitPage(Ufida.T.EAP.WebControls.Grid.TongGrid lstColumn, Ufida.T.EAP.WebControls.Grid.TongGrid lstSummary, Ufida.T.EAP.WebControls.Grid.TongGrid lstAccount)
        {
            throw new NotImplementedException();
        }

        public dynamic GetGlobalResourceObject(string p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
