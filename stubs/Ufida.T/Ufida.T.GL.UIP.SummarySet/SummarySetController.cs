// Stand-in for Ufida.T.GL.UIP.SummarySet.SummarySetController, which no part holds: written from its callers.
using System;

namespace Ufida.T.GL.UIP.SummarySet
{
    public class SummarySetController : global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {

        public void InitPage(Ufida.T.EAP.WebControls.Grid.TongGrid lstColumn, Ufida.T.EAP.WebControls.Grid.TongGrid lstSummary, Ufida.T.EAP.WebControls.Grid.TongGrid lstAccount)
        {
            throw new NotImplementedException();
        }

    }
}
