/*
 * Page holding code-built code, name and class spans and a reference-document class combo box with
 * its drop-down list, all added in Page_PreLoad. The AjaxNamespace attribute gives the class the
 * client-side name ReferenceDocInfo for AjaxPro calls. RegisterCtlCss hands this page to a new
 * BasePage's RegCtlCss.
 */
using System.Web;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.Design;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;


using Ufida.T.FI.Web;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.GLDoc
{
    [AjaxPro.AjaxNamespace("ReferenceDocInfo")]
    public class ReferenceDocInfo : PageAspx
    {
        #region 控件
        private readonly HtmlGenericControl codeSpan = new HtmlGenericControl("span")
        {
            ID = "codeSpan"
        };
        private readonly HtmlGenericControl nameSpan = new HtmlGenericControl("span")
        {
            ID = "nameSpan"
        };
        private readonly HtmlGenericControl classSpan = new HtmlGenericControl("span")
        {
            ID = "classSpan"
        };
        /// <summary>
        /// DropDownPanelID ties the combo box to the list below by its ID string, so the two IDs
        /// must change together.
        /// </summary>
        private readonly RefComboBox rcbReferenceDocClass = new RefComboBox
        {
            ID = "rcbReferenceDocClass",
            AllowAdd = false,
            DropDownPanelID = "rcbReferenceDocClassList",
            Width = new Unit("170px"),
            Height = new Unit("27"),
        };
        private readonly DropDownComboList rcbReferenceDocClassList = new DropDownComboList
        {
            ID = "rcbReferenceDocClassList",
            ShowAddButton = false,
            Height = new Unit("200px"),
        };
        #endregion
        protected override void Page_PreLoad()
        {
            AddControls(codeSpan);
            AddControls(nameSpan);
            AddControls(classSpan);
            AddControls(rcbReferenceDocClass);
            AddControls(rcbReferenceDocClassList);
        }
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void RegisterCtlCss()
        {
            // A fresh BasePage is created only to call RegCtlCss with this page; nothing from it
            // is kept afterward.
            BasePage basePage = new BasePage();
            basePage.RegCtlCss(this);
        }
    }
}
