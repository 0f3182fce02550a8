/*
 * Formula dialog for batch price updates that shows an item list and two rounding buttons, passes
 * the request's expressions to client script, and checks formulas over AjaxPro. Page_PreLoad adds
 * the controls, and Page_LoadComplete queues resource text replacements. Page_Load registers the
 * type for Ajax, reads ctExp, cctExp and formula, fills the list and emits the three values as
 * script variables. isValid decodes a Base64 formula, runs an intercept check and then the
 * expression check, and returns the first error text found.
 */
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Data;
using System.Text;
using System.Web;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.EAP.Voucher.WebController;
using Ufida.T.PBC.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Interface.Security;
using Lanmeria.EAP.TSystem.Web.UI._Page;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.UIP.App_Code;

namespace Lanmeria.EAP.RWS.UIP.FI.PBC.PriceSetting
{
    [AjaxNamespace("ExpressionComputeForBatchUpdate")]
    public class ExpressionComputeForBatchUpdate : BasePage
    {
        #region redevelopment code

        private readonly HtmlSelect seldeflst = new HtmlSelect() { Name = "seldeflst", ID = "seldeflst" };
        /// <summary>
        /// Captions here are fixed text, not read from resources.
        /// </summary>
        private readonly HtmlInputButton btnAbandon = new HtmlInputButton() { ID = "btnAbandon", Value = "舍弃小数", Name = "btnAbandon" };
        private readonly HtmlInputButton btnFourFive = new HtmlInputButton() { ID = "btnFourFive", Value = "四舍五入", Name = "btnFourFive" };
        
        protected override void Page_PreLoad()
        {
            this.AddControls(seldeflst);
            btnAbandon.Attributes["class"] = "btn_normal";
            btnAbandon.AddStyle("width: 86px");
            this.AddControls(btnAbandon);
            btnFourFive.Attributes["class"] = "btn_normal";
            btnFourFive.AddStyle("width: 86px");
            this.AddControls(btnFourFive);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Each result pairs the literal expression text, as Id, with its resource value; all
            // six are added before the base call so they are in the context when it runs.
            context.AddResults(new ReplaceTextResult { Id = @"ResourceHelper.GetResourceValue(""Voucher"", ""Voucher8052"")", 
                Text = this.GetGlobalResourceObject("Voucher", "Voucher8052") });
            context.AddResults(new ReplaceTextResult { Id = @"ResourceHelper.GetResourceValue(""Voucher"", ""Voucher8053"")", 
                Text = this.GetGlobalResourceObject("Voucher", "Voucher8053") });
            context.AddResults(new ReplaceTextResult { Id = @"ResourceHelper.GetResourceValue(""Voucher"", ""Voucher8054"")", 
                Text = this.GetGlobalResourceObject("Voucher", "Voucher8054") });
            context.AddResults(new ReplaceTextResult { Id = @"ResourceHelper.GetResourceValue(""Common"", ""CommonOK"")", 
                Text = this.GetGlobalResourceObject("Common", "CommonOK") });
            context.AddResults(new ReplaceTextResult { Id = @"ResourceHelper.GetResourceValue(""Common"", ""CommonCancel_Tip"")", 
                Text = this.GetGlobalResourceObject("Common", "CommonCancel_Tip") });
            context.AddResults(new ReplaceTextResult { Id = @"ResourceHelper.GetResourceValue(""Common"", ""CommonCancel"")", 
                Text = this.GetGlobalResourceObject("Common", "CommonCancel") });

            base.Page_LoadComplete(context);
        }

        #endregion

        #region 变量

        /// <summary>
        /// Filled from the request in Page_Load and written into client script by RegisterScript.
        /// </summary>
        public string ctExp = string.Empty;
        public string cctExp = string.Empty;
        /// <summary>
        /// Holds a fixed disabled attribute fragment; nothing in this class changes it.
        /// </summary>
        public string strDateFunction = "disabled='disabled'";
        public string strFormula = string.Empty;

        #endregion

        #region 生命周期方法

        protected void Page_Load(object sender, EventArgs e)
        {
            Utility_RWS.RegisterTypeForAjax(GetType());
            // A negative Expires makes the response expire at once, so the browser fetches the
            // dialog again each time.
            Response.Expires = -1;
            Page.Header.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8051");
            // Always true, so both buttons are always shown.
            bool bVisibility = true;
            btnAbandon.Visible = bVisibility;
            btnFourFive.Visible = bVisibility;
            ctExp = HttpGetter.GetString("ctExp");
            cctExp = HttpGetter.GetString("cctExp");
            strFormula = HttpGetter.GetString("formula");
            // Clearing first keeps the list at exactly one item, LabourPrice, on every request,
            // postbacks included.
            seldeflst.Items.Clear();
            ListItem item = new ListItem();
            item.Value = "LabourPrice";
            item.Text = "工价";
            seldeflst.Items.Add(item);
            RegisterScript();
        }

        private void RegisterScript()
        {
            string strScript = "<script language='javascript'> ";
            strScript += "var cctExp='" + HttpUtility.JavaScriptStringEncode(cctExp) + "';";
            strScript += "var ctExp='" + HttpUtility.JavaScriptStringEncode(ctExp) + "';";
            strScript += "var strFormula='" + HttpUtility.JavaScriptStringEncode(strFormula) + "';";
            strScript += "</script>";
            if (!Page.ClientScript.IsClientScriptBlockRegistered("cctExp"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "cctExp", strScript);
            }
        }

        #endregion

        #region AjaxMethod

        [AjaxMethod]
        public string isValid(string vouchername, string sValue)
        {
            string errorInfo = string.Empty;
            string formula = string.Empty;
            try
            {
                // sValue must be Base64 of UTF-8 text; a decode failure, or any exception while
                // getting or calling the intercept service, lands in the catch below.
                formula = RequestInterceptor.Base64Decode(sValue, System.Text.Encoding.UTF8);
                var interceptService = ServiceFactory.getService<IInterceptService>();
                var bizType = 200;
                // A true result means the formula is rejected; bizType is passed as given.
                if (interceptService.InterceptCheck(formula, bizType))
                {
                    errorInfo = "公式不合法!";
                }
            }
            catch (Exception)
            {
                errorInfo = "公式解析失败!";
            }
            // Any error from the steps above returns at once, so CheckExpression only sees
            // formulas that decoded and passed the intercept check.
            if (!string.IsNullOrEmpty(errorInfo))
            {
                return errorInfo;
            }
            IPBCCommon service = (IPBCCommon)ServiceFactory.getService();
            // The service's out errorInfo replaces the earlier empty value and is returned as is,
            // so the caller gets whatever text the service sets.
            service.CheckExpression(vouchername, formula, out errorInfo);

            return errorInfo;
        }

        #endregion
    }
}
