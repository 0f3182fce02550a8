// Stand-in for Ufida.T.EAP.WebControls.Grid.CashFlowCommonPage, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.WebControls.Grid
{
    public class CashFlowCommonPage : Ufida.T.BAP.Web.Base.TongPage
    {
        public dynamic CurrentController { get; set; }


    }
}
