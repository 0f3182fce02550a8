/*
 * Builds a page with a six-tab strip, one 400px-high div per tab and a red notice span, and binds
 * it to PbsCheckAccountController. Page_PreLoad registers the tabs on the strip and adds the
 * strip, the divs and the span to the page. CollectControls puts the tabs and divs into the public
 * ctls dictionary. It then calls MultiLanguage, which replaces the page title, the tab captions
 * and the notice text with strings from the "FC" global resources. The English captions given in
 * the field initialisers are therefore overwritten whenever CollectControls runs.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.WebControls;
using System.Web;
using Ufida.T.SM.FC.UIP;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using System.Collections.Generic;

namespace Lanmeria.EAP.RWS.UIP.FI.FC.PBSCheckAccount
{
    // 类 UIPBSCheckAccount 的摘要说明。
	public class UIPBSCheckAccount:TongPage
	{
		
        /// <summary>
        /// The strip and the tabs refer to their multi-page and page views only by ID strings, so
        /// those IDs must match the views they switch. SelectedIndex 0 starts on the first tab
        /// added, Tab0.
        /// </summary>
        private readonly  TabStrip RadTabStrip1 = new TabStrip(){ID = "RadTabStrip1", MultiPageID = "RadMultiPage1", SelectedIndex = 0};
        private readonly  Tab Tab0 = new Tab(){ID = "Tab0", Text = "Cash", PageViewID = "PageView0", Width = new Unit("70px")};
        private readonly  Tab Tab1 = new Tab(){ID = "Tab1", Text = "Arap", PageViewID = "PageView1", Width = new Unit("70px")};
        private readonly  Tab Tab2 = new Tab(){ID = "Tab2", Text = "Stock", PageViewID = "PageView2", Width = new Unit("70px")};
        private readonly  Tab Tab3 = new Tab(){ID = "Tab3", Text = "EStock", PageViewID = "PageView3", Width = new Unit("100px")};
        private readonly  Tab Tab5 = new Tab(){ID = "Tab5", Text = "DeliveryInventory", PageViewID = "PageView5", Width = new Unit("100px")};
        private readonly  Tab Tab4 = new Tab(){ID = "Tab4", Text = "AM", PageViewID = "PageView4", Width = new Unit("100px")};
        private readonly  HtmlGenericControl TongGrid0 = new HtmlGenericControl("div"){ID = "TongGrid0"};
        private readonly  HtmlGenericControl TongGrid1 = new HtmlGenericControl("div"){ID = "TongGrid1"};
        private readonly  HtmlGenericControl TongGrid2 = new HtmlGenericControl("div"){ID = "TongGrid2"};
        private readonly  HtmlGenericControl TongGrid3 = new HtmlGenericControl("div"){ID = "TongGrid3"};
        private readonly  HtmlGenericControl TongGrid5 = new HtmlGenericControl("div"){ID = "TongGrid5"};
        private readonly  HtmlGenericControl TongGrid4 = new HtmlGenericControl("div"){ID = "TongGrid4"};
        private readonly  HtmlGenericControl onlineTip1 = new HtmlGenericControl("span"){ID = "onlineTip1"};

        /// <summary>
        /// Only CollectControls fills this dictionary, using Add. Because Dictionary.Add throws
        /// ArgumentException on a duplicate key, a second call on the same page instance would
        /// throw.
        /// </summary>
        public Dictionary<string, Control> ctls = new Dictionary<string, Control>();


        /// <summary>
        /// 加载前事件
        /// </summary>
        protected override void Page_PreLoad()
        {
            RadTabStrip1.Tabs.Add(this.Tab0);
            RadTabStrip1.Tabs.Add(this.Tab1);
            RadTabStrip1.Tabs.Add(this.Tab2);
            RadTabStrip1.Tabs.Add(this.Tab3);
            // Tab5 is added before Tab4, so the strip shows the tabs in the order 0, 1, 2, 3, 5,
            // 4. Each tab's number still matches its PageView and TongGrid suffix.
            RadTabStrip1.Tabs.Add(this.Tab5);
            RadTabStrip1.Tabs.Add(this.Tab4);
            AddControls(RadTabStrip1);
            RadTabStrip1.MustRenderHtml = false;
            // Every grid div gets the same fixed 400px height and full width, so all six tab
            // bodies are the same size.
            this.TongGrid0.AddStyle("height:400px; width:100%;");
            AddControls(TongGrid0);
            this.TongGrid1.AddStyle("height:400px; width:100%;");
            AddControls(TongGrid1);
            this.TongGrid2.AddStyle("height:400px; width:100%;");
            AddControls(TongGrid2);
            this.TongGrid3.AddStyle("height:400px; width:100%;");
            AddControls(TongGrid3);
            this.TongGrid5.AddStyle("height:400px; width:100%;");
            AddControls(TongGrid5);
            this.TongGrid4.AddStyle("height:400px; width:100%;");
            AddControls(TongGrid4);
            this.onlineTip1.AddStyle("font-size:12px; color:#c13003;");
            AddControls(onlineTip1);
        }

        /// <summary>
        /// Load 事件
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // Tabs are keyed by their ID property and grids by literal strings equal to their IDs,
            // so in both cases each key equals the control's ID. onlineTip1 and RadTabStrip1 are
            // added to the page but are not put in ctls.
            ctls.Add(Tab0.ID, Tab0);
            ctls.Add(Tab1.ID, Tab1);
            ctls.Add(Tab2.ID, Tab2);
            ctls.Add(Tab3.ID, Tab3);
            ctls.Add(Tab4.ID, Tab4);
            ctls.Add(Tab5.ID, Tab5);
            ctls.Add("TongGrid0", TongGrid0);
            ctls.Add("TongGrid1", TongGrid1);
            ctls.Add("TongGrid2", TongGrid2);
            ctls.Add("TongGrid3", TongGrid3);
            ctls.Add("TongGrid4", TongGrid4);
            ctls.Add("TongGrid5", TongGrid5);
            // MultiLanguage runs after collection but before the return. The tab objects in ctls
            // are the same instances it relabels, so the caller receives them with localised
            // captions.
            MultiLanguage();
            return ctls;
        }

        protected override IController GetController(ControllerContext ctx)
        {
            // A new controller is created on each call, and the ControllerContext argument is not
            // read.
            return new PbsCheckAccountController();
        }

        /// <summary>
        /// 多语设置
        /// </summary>
        private void MultiLanguage()
        {
            // All seven strings come from the "FC" global resource class, which resolves them for
            // the current UI culture. The same keys therefore serve every language without changes
            // here.
            this.Page.Header.Title = GetGlobalResourceObject("FC", "FC_PeriodBeginCheckAccount")
            .ToString();
            Tab0.Text = GetGlobalResourceObject("FC", "FC_PBSCashBankCheckAccount")
            .ToString();
            Tab1.Text = GetGlobalResourceObject("FC", "FC_PBSARAPCheckAccount")
            .ToString();
            Tab2.Text = GetGlobalResourceObject("FC", "FC_PBSInventoryCheckAccount")
            .ToString();
            Tab3.Text = GetGlobalResourceObject("FC", "FC_PBSPurRecCheckAccount")
            .ToString();
            Tab4.Text = GetGlobalResourceObject("FC", "FC_PBSAMCheckAccount")
            .ToString();
            Tab5.Text = GetGlobalResourceObject("FC", "FC_PBSDeliveryInventoryCheckAccount")
            .ToString();
            // onlineTip1 has no initial text, and this is the only place that sets it.
            onlineTip1.InnerText = GetGlobalResourceObject("FC", "FC_PeriodBeginSync_00001")
            .ToString();
        }
	}
}
