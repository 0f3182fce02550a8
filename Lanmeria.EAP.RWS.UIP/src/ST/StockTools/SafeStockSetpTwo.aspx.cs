/*
 * Defines the second safe-stock navigator step, which holds one simple search control built in the
 * constructor. Page_PreLoad adds the control to the page and CollectControls exposes it as
 * "searchControl". The page overrides ViewName with "voucherSearchView".
 */
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.SearchControl;

namespace Lanmeria.EAP.RWS.UIP.ST.StockTools
{
    public class SafeStockSetpTwo : NavigatorStepPage
    {
        private readonly SimpleSearchControl CommonSearchControl1;//搜索控件

        public SafeStockSetpTwo()
        {
            // The control is built in the constructor so that it exists before Page_PreLoad adds
            // it. IsFilterSetByGET and IsAutoValidation are set here together with a fixed 428px
            // by 518 size.
            CommonSearchControl1 = new SimpleSearchControl()
            {
                ID = "CommonSearchControl1",
                IsAutoValidation = true,
                Align = HorizontalAlign.Center,
                SearchStyle = SearchStyle.Simple,
                Visible = true,
                IsFilterSetByGET = true,
                Width = new Unit("428px"),
                Height = new Unit("518")
            };
        }

        protected override void Page_PreLoad()
        {
            this.AddControls(CommonSearchControl1);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override System.Collections.Generic.Dictionary<string, Control> CollectControls()
        {
            return new System.Collections.Generic.Dictionary<string, Control>() { { "searchControl", this.CommonSearchControl1 } };
        }

        /// <summary>
        /// The view name "voucherSearchView" replaces the base step page's default.
        /// </summary>
        protected override string ViewName
        {
            get
            {
                return "voucherSearchView";
            }
        }
    }
}
