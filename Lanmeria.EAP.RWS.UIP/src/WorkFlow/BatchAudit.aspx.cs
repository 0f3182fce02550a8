/*
 * Sets up the batch-audit page. Page_PreLoad registers a single bold label, and on the first
 * request Page_Load sets its text to 批语 and the page title to 批审. Response caching is turned off
 * on every request, postbacks included.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using BusinessControl = Lanmeria.EAP.TSystem.Web.UI.WebControls.Control;
namespace Lanmeria.EAP.RWS.UIP.WorkFlow
{
    /// <summary>
    ///  审批类型单据批审
    /// </summary>
    public class BatchAudit : PageAspx
    {
        protected override void Page_PreLoad()
        {			
        // The only control registered; Page_Load sets its text on the first request.
        this.AddControls(this.lblDes2);
 			
		}

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        #region  控件父类型
        #region  Page_PreLoad方法使用的控件
        #endregion
        #region  其他控件

        private readonly Label lblDes2 = new Label
        {
            ID = "lblDes2",
            CssClass = "FontBold"
        };

        #endregion
        #endregion

        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            if (!IsPostBack)
            {

                this.lblDes2.Text = "批语";
                this.Page.Title = "批审";
            }
        }
    }
}
