/*
 * Builds the server side of the wizard step that sets production data: a grid container and eight
 * buttons, each running a client-side script instead of posting back. One of these buttons
 * navigates back to the previous step. Page_PreLoad attaches the controls, and CollectControls
 * maps lookup keys to the same instances. Type returns the controller type string for this step.
 * The AJAX-callable NSubmitButton_Click runs the current navigator step controller's submit and
 * turns a PlatformException into a startup script taken from the return payload.
 */
namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.MultiIntoProduction
{
    #region using

    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.RWS.Controller.Richclient;
    using Lanmeria.EAP.RWS.UIP.Ajax;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using Ufida.T.BAP.Web.Navigator;
    using Ufida.T.EAP.ErrorInfo;
    using Ufida.T.Platform.UI.Extend;
    using Ufida.T.TUFO.FormReport.DTO;
    using Ufida.T.UIP.RWS;
    using Ufida.T.UIP.RWS.Web;
    using Ufida.T.UIP.RWS.Web.Base;
    using System;
    using System.Collections.Generic;
    #endregion
    public class MipSetProductionData : NavigatorStepPage
    {
        protected override void Page_PreLoad()
        {
            // The style is set before the container is attached; the 94% height is relative to the
            // parent element.
            gridContainer.AddStyle("padding-left:5px; padding-right:5px; padding-top:9px; padding-bottom:8px;height:94% ");
            // Attach order fixes the order of the controls: grid container first, then the buttons
            // down to btnExit.
            AddControls(gridContainer); 
            AddControls(this.btnSplitLine);
            AddControls(this.btnMutiInput);
            AddControls(this.btnRuleSet);
            AddControls(this.btnShowResult);
            AddControls(this.btnColumn);
            AddControls(this.btnPrev);
            AddControls(this.btnNext);
            AddControls(this.btnExit);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);

        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // The grid container is registered under divVoucherGrid even though its ID is
            // gridContainer, so lookups must use the key. This step has no grid header entry.
            return new Dictionary<string, Control>
                                   {
                                        {"btnSplitLine", this.btnSplitLine},
                                        {"btnMutiInput", this.btnMutiInput},
                                        {"btnColumn", this.btnColumn},
                                        {"divVoucherGrid",this.gridContainer },
                                        {"btnRuleSet", this.btnRuleSet},
                                        {"btnShowResult",this.btnShowResult},
                                        {"btnPrev", this.btnPrev},
                                        {"btnNext",this.btnNext},
                                        {"btnExit",this.btnExit},
                                   };
        }

        readonly HtmlGenericControl gridContainer = new HtmlGenericControl("div") { ID = "gridContainer" };
        /// <summary>
        /// The trailing return false cancels the browser's default click action, so pressing the
        /// button only calls the voucherController method and sends nothing to the server by
        /// itself.
        /// </summary>
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnSplitLine = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnSplitLine", UseSubmitBehavior = false, CssClass = "btn_normal", Width = new Unit("100px"), Text = null, OnClientClick = " voucherController.SplitLine();return false;" };
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnMutiInput = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnMutiInput", UseSubmitBehavior = false, CssClass = "btn_normal", Width = new Unit("100px"), Text = null, OnClientClick = " voucherController.MutiInput();return false;" };
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnRuleSet = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnRuleSet", UseSubmitBehavior = false, CssClass = "btn_normal", Width = new Unit("100px"), Text = null, OnClientClick = "voucherController.RuleSet();return false;" };
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnShowResult = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnShowResult", UseSubmitBehavior = false, CssClass = "btn_normal", Width = new Unit("100px"), Text = null,OnClientClick = "voucherController.ShowResult();return false;" };
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnColumn = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnColumn", UseSubmitBehavior = false, CssClass = "btn_normal", Width = new Unit("100px"), Text = null, OnClientClick = "btnColumnSet_Click();return false;" };
        /// <summary>
        /// The prev, next and exit buttons all call the same ExcuteNavigator script, differing only
        /// in the direction string passed to it.
        /// </summary>
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnPrev = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnPrev", UseSubmitBehavior = false, CssClass = "btn_normal", Width = new Unit("100px"), Text = null, OnClientClick = "voucherController.ExcuteNavigator('prev');return false;" };
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnNext = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnNext", UseSubmitBehavior = false, CssClass = "btn_normal", Width = new Unit("100px"), Text = null, OnClientClick = "voucherController.ExcuteNavigator('next');return false;" };
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnExit = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnExit", UseSubmitBehavior = false, CssClass = "btn_normal", Width = new Unit("100px"), Text = null, OnClientClick = "voucherController.ExcuteNavigator('exit');return false;" };

        /// <summary>
        /// Empty until the Type getter first runs.
        /// </summary>
        private string type = string.Empty;
        protected override string Type
        {
            get
            {
                // Lazy fill: the first read stores the constant, and since no other member writes
                // the field, every later read returns the same cached string.
                if (string.IsNullOrEmpty(this.type))
                {
                    // The string has the "TypeName,AssemblyName" form of an assembly-qualified
                    // type name.
                    this.type = "Ufida.T.MP.UIP.Mip_SetProductionDataController,Ufida.T.MP.UIP_RWS";
                }
                return this.type;
            }
        }
        /// <summary>
        /// Parameterless AJAX entry point: it flags the request as a postback before
        /// ProcessPostData builds the context and passes it to the overload below.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public PageLoadContext NSubmitButton_Click()
        {
            this.IsPostBack = true;
            return this.ProcessPostData(ctx => NSubmitButton_Click(ctx));
        }

        public PageLoadContext NSubmitButton_Click(PageLoadContext context)
        {
            string EAPJsUrls = "";
            // Removes the control named by the standard __EVENTTARGET form field before the
            // controller's submit runs.
            this.Form.Controls.Remove(this.FindControl(this.Request.Form["__EVENTTARGET"]));
            // The as cast gives null when CurrentController is not a NavigatorStepControllerBase;
            // the resulting NullReferenceException is not a PlatformException, so it is rethrown
            // below.
            try
            {

                (this.CurrentController as NavigatorStepControllerBase).submitButton_Click();
            }
            catch (Exception e)
            {
                if (e is PlatformException)
                {
                    // The script text is read from the return payload, not from the exception
                    // object.
                    EAPJsUrls = this.ReturnPayload.Data.ToString();
                    // Skips 1 + 6 = 7 characters, a leading character plus the prefix literal. A
                    // payload of exactly seven characters leaves an empty string, and a shorter
                    // one makes Substring throw ArgumentOutOfRangeException.
                    EAPJsUrls = EAPJsUrls.Substring(1 + "tplus/".Length);
                }
                else
                {
                    // Exceptions other than PlatformException leave the method unchanged, with
                    // their stack trace kept.
                    throw;
                }
            }
            // Code is "0" here, even when a PlatformException was caught. The caller gets the outcome only
            // through the scripts returned in Data.
            context.Code = "0";
            // The page's client scripts are the payload handed back to the AJAX caller.
            context.Data = Page.ClientScript.Scripts;
            // Registered with script tags under the key url; when nothing was caught, the
            // registered script is empty.
            ClientScript.RegisterStartupScript(GetType(), "url", EAPJsUrls, true);
            return context;
        }
    }
}
