/*
 * A wizard step page that shows a single search panel for querying invoices. The search control is
 * configured where it is declared and added in Page_PreLoad. CollectControls returns it under a
 * key equal to its ID, and the page names voucherSearchView as its view.
 */
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.BAP.Web.Navigator;
using System.Drawing;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI
{
    public class QueryInvoice : NavigatorStepPage
    {
        protected override void Page_PreLoad()
        {
            #region 生成页面控制
            // ss_Control is declared further down, but as a field initializer it is already
            // constructed when this method runs.
            AddControls(ss_Control);

            #endregion 
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Uses the common search style with the query definition GL_QueryInvoice. Items are laid
        /// out in a two-column table, 200px tall, on a light grey background.
        /// </summary>
        private readonly Ufida.T.EAP.SearchControl.SimpleSearchControl ss_Control = new Ufida.T.EAP.SearchControl.SimpleSearchControl
            {
                ID = "ss_Control",
                Align = HorizontalAlign.Left,
                BackColor = ColorTranslator.FromHtml("#f9f9f9"),
                CssClass = "padding-left:5px; padding-right:5px; padding-top:5px; padding-bottom:5px;",
                Height = new Unit("200px"),
                SearchStyle = Ufida.T.EAP.QueryExt.DTO.SearchStyle.Common,
                SearchName = "GL_QueryInvoice",
                Visible=true,
                LayoutColumns=2, LayoutStyle=Ufida.T.EAP.QueryExt.DTO.ItemLayoutStyle.Table,
            };

        protected override System.Collections.Generic.Dictionary<string, Control> CollectControls()
        {
            return new System.Collections.Generic.Dictionary<string, Control>()
                {
                    {"ss_Control", ss_Control},
                };
        }

        protected override string ViewName
        {
            get
            {
                return "voucherSearchView";
            }
        }
    }
}
