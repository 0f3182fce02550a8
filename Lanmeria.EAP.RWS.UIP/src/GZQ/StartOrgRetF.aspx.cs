/*
 * Shows why enabling collaborative office failed. On the first request, Page_Load writes a fixed
 * prefix plus the message stored in session under StartOrgRetF_msg into the divErrorDes div added
 * in Page_PreLoad, then removes that key.
 */
using System;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.TSystem.Web;
using AjaxPro;
using Ufida.T.EAP.DataStruct.Context;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.EAP.ErrorInfo;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;

namespace Lanmeria.EAP.RWS.UIP.GZQ
{
    public class StartOrgRetF : PageAspx
    {
        private readonly HtmlGenericControl divErrorDes = new HtmlGenericControl("div")
        {
            ID = "divErrorDes"
        };
        protected override void Page_PreLoad()
        {
            divErrorDes.Attributes["class"] = "t-fail-title";

            AddControls(new Control[] { divErrorDes });

        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {

            base.Page_LoadComplete(context);
        }


        #region  组件对应功能代码
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // A missing session value becomes null through ?., and concatenating null adds
                // nothing, so a later first load after the key is removed shows only the prefix.
                divErrorDes.InnerText = "启用协同办公失败，" + TPContext.Current.Session["StartOrgRetF_msg"]?.ToString();

                TPContext.Current.Session.Remove("StartOrgRetF_msg");
            }
        }
        #endregion
    }
}
