/*
 * Builds the upload list page from several groups of controls. These are a search form with its
 * button, a grid area with header and bottom placeholders, and two action buttons. There are also
 * five hidden panels, each paired with four labels for purchase count, limit date, remaining count
 * and used count. Page_PreLoad adds every control, and CollectControls passes each one to a base
 * page property, where the data work happens. Search1_Click is the Ajax entry point: it reruns
 * processing for the docType in the query string and returns the rendered result. Client script
 * reaches it through the AjaxPro namespace DXMallAJax.
 */
using System;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.EAP.SearchControl;
using Ufida.T.GL.UIP.AI;


namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI.Upload
{
    [AjaxPro.AjaxNamespace("DXMallAJax")]
    public class DXUploadList : BaseUploadPage
    {
        /// <summary>
        /// All five info panels start hidden, and nothing in this class makes them visible.
        /// </summary>
        private readonly Panel baseInfo = new Panel
        {
            ID = "baseInfo",
            Visible = false
        };
        private readonly Panel baseInfoSecond = new Panel
        {
            ID = "baseInfoSecond",
            Visible = false
        };
        private readonly Panel baseInfoThird = new Panel
        {
            ID = "baseInfoThird",
            Visible = false
        };
        private readonly Panel baseInfoFourth = new Panel
        {
            ID = "baseInfoFourth",
            Visible = false
        };
        private readonly Panel baseInfoFifth = new Panel
        {
            ID = "baseInfoFifth",
            Visible = false
        };
        /// <summary>
        /// This div becomes the base's GridContainer; its header and bottom placeholders are
        /// declared further down.
        /// </summary>
        private readonly HtmlGenericControl gridContainer1 = new HtmlGenericControl("div")
        {
            ID = "gridContainer1"
        };

        /// <summary>
        /// The search form is 270 wide, validated automatically, in headquarters style with items
        /// in a two-column table. It becomes the base's SearchControl.
        /// </summary>
        private readonly SimpleSearchControl SimpleSearchControl1 = new SimpleSearchControl
        {
            ID = "SimpleSearchControl1",
            ControlWidth = new Unit("270px"),
            IsAutoValidation = true,
            SearchStyle = Ufida.T.EAP.QueryExt.DTO.SearchStyle.Headquarters,
            LayoutColumns = 2,
            LayoutStyle = Ufida.T.EAP.QueryExt.DTO.ItemLayoutStyle.Table
        };
        /// <summary>
        /// Clicking runs the client script click(). TabIndex 100 puts the button after any field
        /// with a lower index in keyboard order.
        /// </summary>
        private readonly Button Search1 = new Button
        {
            ID = "Search1",
            Text = "查询",
            OnClientClick = "click()",
            TabIndex = 100
        };
        /// <summary>
        /// This is the first of five label sets. Each set has purchase count, limit date, remaining
        /// count and used count, with the date label 210 wide and the others 65. The sets pair with
        /// baseInfo, baseInfoSecond and so on by suffix.
        /// </summary>
        private readonly Label purchaseCount = new Label
        {
            ID = "purchaseCount",
            Width = new Unit("65")
        };
        private readonly Label limitDate = new Label
        {
            ID = "limitDate",
            Width = new Unit("210")
        };
        private readonly Label leftCount = new Label
        {
            ID = "leftCount",
            Width = new Unit("65")
        };
        private readonly Label usedCount = new Label
        {
            ID = "usedCount",
            Width = new Unit("65")
        };
        /// <summary>
        /// Second set, collected together with baseInfoSecond.
        /// </summary>
        private readonly Label purchaseCountSecond = new Label
        {
            ID = "purchaseCountSecond",
            Width = new Unit("65")
        };
        private readonly Label limitDateSecond = new Label
        {
            ID = "limitDateSecond",
            Width = new Unit("210")
        };
        private readonly Label leftCountSecond = new Label
        {
            ID = "leftCountSecond",
            Width = new Unit("65")
        };
        private readonly Label usedCountSecond = new Label
        {
            ID = "usedCountSecond",
            Width = new Unit("65")
        };
        /// <summary>
        /// Third set, collected together with baseInfoThird.
        /// </summary>
        private readonly Label purchaseCountThird = new Label
        {
            ID = "purchaseCountThird",
            Width = new Unit("65")
        };
        private readonly Label limitDateThird = new Label
        {
            ID = "limitDateThird",
            Width = new Unit("210")
        };
        private readonly Label leftCountThird = new Label
        {
            ID = "leftCountThird",
            Width = new Unit("65")
        };
        private readonly Label usedCountThird = new Label
        {
            ID = "usedCountThird",
            Width = new Unit("65")
        };
        /// <summary>
        /// Fourth set, collected together with baseInfoFourth.
        /// </summary>
        private readonly Label purchaseCountFourth = new Label
        {
            ID = "purchaseCountFourth",
            Width = new Unit("65")
        };
        private readonly Label limitDateFourth = new Label
        {
            ID = "limitDateFourth",
            Width = new Unit("210")
        };
        private readonly Label leftCountFourth = new Label
        {
            ID = "leftCountFourth",
            Width = new Unit("65")
        };
        private readonly Label usedCountFourth = new Label
        {
            ID = "usedCountFourth",
            Width = new Unit("65")
        };
        /// <summary>
        /// Fifth set, collected together with baseInfoFifth.
        /// </summary>
        private readonly Label purchaseCountFifth = new Label
        {
            ID = "purchaseCountFifth",
            Width = new Unit("65")
        };
        private readonly Label limitDateFifth = new Label
        {
            ID = "limitDateFifth",
            Width = new Unit("210")
        };
        private readonly Label leftCountFifth = new Label
        {
            ID = "leftCountFifth",
            Width = new Unit("65")
        };
        private readonly Label usedCountFifth = new Label
        {
            ID = "usedCountFifth",
            Width = new Unit("65")
        };
        private readonly PlaceHolder gridHeader1 = new PlaceHolder
        {
            ID = "gridHeader1"
        };
        private readonly PlaceHolder gridBottom1 = new PlaceHolder
        {
            ID = "gridBottom1"
        };
        /// <summary>
        /// Captioned sync, but handed to the base as UploadButton. btnDownload, captioned smart
        /// match, becomes DownloadButton.
        /// </summary>
        private readonly HtmlInputButton btnOK = new HtmlInputButton
        {
            ID = "btnOK",
            Value = "同步"
        };
        private readonly HtmlInputButton btnDownload = new HtmlInputButton
        {
            ID = "btnDownload",
            Value = "智能匹配"
        };
        protected override void Page_PreLoad()
        {
            #region 生成页面控制

            // Panels are added first, then the grid div, the search form and its button. The
            // labels follow in set order, first through fifth.
            AddControls( baseInfo);
            AddControls( baseInfoSecond);
            AddControls( baseInfoThird);
            AddControls( baseInfoFourth);
            AddControls( baseInfoFifth);
            AddControls( gridContainer1);
            AddControls( SimpleSearchControl1);
          
            AddControls( Search1);

            AddControls( purchaseCount);
            AddControls( limitDate);
            AddControls( leftCount);
            AddControls( usedCount);
            AddControls( purchaseCountSecond);
            AddControls( limitDateSecond);
            AddControls( leftCountSecond);
            AddControls( usedCountSecond);
            AddControls( purchaseCountThird);
            AddControls( limitDateThird);
            AddControls( leftCountThird);
            AddControls( usedCountThird);
            AddControls( purchaseCountFourth);
            AddControls( limitDateFourth);
            AddControls( leftCountFourth);
            AddControls( usedCountFourth);
            AddControls( purchaseCountFifth);
            AddControls( limitDateFifth);
            AddControls( leftCountFifth);
            AddControls( usedCountFifth);
            // The grid header and bottom placeholders are added after all label sets; the base
            // receives them as GridHeader and GridBottom.
            AddControls( gridHeader1);
            AddControls( gridBottom1);

            // Both action buttons get a width of 210px, the same figure as the limit-date labels.
            btnOK.AddStyle("width:210px;");
            AddControls( btnOK);
            btnDownload.AddStyle("width:210px;");
            AddControls( btnDownload);
            #endregion
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Assigns this page's controls to base properties named after them. The properties are
        /// grouped by ordinal, so the fifth panel gets the fifth set of labels. Renaming a field
        /// here without matching the grouping would pair a panel with another set's labels.
        /// </summary>
        protected override void CollectControls()
        {
            base.SearchControl = SimpleSearchControl1;

            base.GridHeader = gridHeader1;
            base.GridContainer = gridContainer1;
            base.GridBottom = gridBottom1;

            base.UploadButton = btnOK;
            base.DownloadButton = btnDownload;

            base.SearchButton = Search1;

            base.PurchaseCount = purchaseCount;
            base.LimitDate = limitDate;
            base.LeftCount = leftCount;
            base.UsedCount = usedCount;
            base.BaseInfo = baseInfo;

            base.PurchaseCountSecond = purchaseCountSecond;
            base.LimitDateSecond = limitDateSecond;
            base.LeftCountSecond = leftCountSecond;
            base.UsedCountSecond = usedCountSecond;
            base.BaseInfoSecond = baseInfoSecond;

            base.PurchaseCountThird = purchaseCountThird;
            base.LimitDateThird = limitDateThird;
            base.LeftCountThird = leftCountThird;
            base.UsedCountThird = usedCountThird;
            base.BaseInfoThird = baseInfoThird;

            base.PurchaseCountFourth = purchaseCountFourth;
            base.LimitDateFourth = limitDateFourth;
            base.LeftCountFourth = leftCountFourth;
            base.UsedCountFourth = usedCountFourth;
            base.BaseInfoFourth = baseInfoFourth;

            base.PurchaseCountFifth = purchaseCountFifth;
            base.LimitDateFifth = limitDateFifth;
            base.LeftCountFifth = leftCountFifth;
            base.UsedCountFifth = usedCountFifth;
            base.BaseInfoFifth = baseInfoFifth;
        }

        #region 事件

        /// <summary>
        /// An AjaxPro method called from client script. It returns the PageLoadContext produced by
        /// ProcessPostData, whose delegate receives the context as ctx and fills it.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public PageLoadContext Search1_Click()
        {
            // Set before processing so that code on the processing path that checks IsPostBack
            // treats this Ajax call as a postback.
            IsPostBack = true;
            return ProcessPostData(ctx =>
            {

                // docType is read from the request's query string and is null when absent; it is
                // passed to ProcessData without a check.
                string docReceivableType = Request.QueryString["docType"];

                ProcessData(docReceivableType);
                // The remaining lifecycle steps run by hand in a fixed order: the load-complete
                // event, conversion into ctx, this page's Page_LoadComplete, then unload.
                OnLoadComplete(EventArgs.Empty);
                //render the control into result
                ConvertToResult(ctx);
                Page_LoadComplete(ctx);
                OnUnload(EventArgs.Empty);
            });
        }

        #endregion
    }
}
