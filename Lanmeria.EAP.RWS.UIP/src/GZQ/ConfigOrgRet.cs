/*
 * Shows the outcome of disabling collaboration, chosen from the query string on first load. With
 * neither msg nor errorCode present it shows a fixed success message; otherwise it shows a failure
 * message built from both.
 */
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using System;

namespace Lanmeria.EAP.RWS.UIP.GZQ
{
    public class ConfigOrgRet : PageAspx
    {
        #region 控件声明

        /// <summary>
        /// Both result divs start hidden; Page_Load makes exactly one of them visible.
        /// </summary>
        private readonly HtmlGenericControl divSucc = new HtmlGenericControl("div") { 
        
            ID = "divSucc",
Visible = false
        };

        private readonly HtmlGenericControl divErrorDes = new HtmlGenericControl("div")
        {
            ID = "divErrorDes",
            Visible = false
        };
        #endregion

        #region 私有方法

        protected override void Page_PreLoad()
        {
            divSucc.Attributes["class"] = "success";
            AddControls(new Control[] { divSucc });
            divErrorDes.Attributes["class"] = "t-fail-title";
            AddControls(new Control[] { divErrorDes });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                // The local errorCode holds the msg parameter, and errorMsg holds the errorCode
                // parameter.
                var errorCode = Request.QueryString["msg"];
                var errorMsg= Request.QueryString["errorCode"];
                if (string.IsNullOrEmpty(errorCode) && string.IsNullOrEmpty(errorMsg))
                {
                    errorCode = "成功停用协同办公";
                    divSucc.InnerText = errorCode;
                    divSucc.Visible = true;
                }
                else
                {
                    // Only the msg value is URL-decoded here; the errorCode value is appended as
                    // read, and an empty or missing one adds nothing.
                    errorCode = "停用协同办公失败，" + System.Web.HttpUtility.UrlDecode(errorCode) + errorMsg;
                    divErrorDes.InnerText = errorCode;
                    divErrorDes.Visible = true;
                }
            }
        }
        #endregion
    }
}
