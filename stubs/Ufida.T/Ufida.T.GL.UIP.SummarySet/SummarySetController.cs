// Stand-in for Ufida.T.GL.UIP.SummarySet.SummarySetController, which no part holds: its InitPage binds the grids, empty.
using System;

namespace Ufida.T.GL.UIP.SummarySet
{
    public class SummarySetController : global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {

        public void InitPage(Ufida.T.EAP.WebControls.Grid.TongGrid lstColumn, Ufida.T.EAP.WebControls.Grid.TongGrid lstSummary, Ufida.T.EAP.WebControls.Grid.TongGrid lstAccount)
        {
            // The general ledger's summary column settings are kept by the platform, which this repository doesn't hold: the
            // grids are bound empty, so the page shows them with no rows.
            foreach (Ufida.T.EAP.WebControls.Grid.TongGrid grid in new[] { lstColumn, lstSummary, lstAccount })
            {
                grid.DataSource = new System.Data.DataTable();
                grid.DataBind();
            }
        }

    }
}
