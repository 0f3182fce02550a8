// Stand-in for Ufida.T.UIP.Base.DialogPageBase, which no part holds: a dialog page like the project's App_Code.DialogPageBase.
using System;

namespace Ufida.T.UIP.Base
{
    public class DialogPageBase : Ufida.T.EAP.UIP.Base.BasePage
    {
        /// <summary>The menu code the parent window handed on.</summary>
        public string MenuCode { get; set; }

        /// <summary>The requested URL.</summary>
        public string RequestUrl { get; set; }

        /// <summary>Runs after the restart-costing search plan is bound; the page reads the plan itself.</summary>
        protected virtual void Stock_RestartInventoryCosting_AfterBindSearchPlan(object sender, EventArgs e)
        {
        }
    }
}
