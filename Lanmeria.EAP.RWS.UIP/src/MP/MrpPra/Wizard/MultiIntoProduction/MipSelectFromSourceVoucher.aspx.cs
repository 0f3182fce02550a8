/*
 * Builds the server side of a wizard step for choosing source vouchers: a grid container, a grid
 * header placeholder and seven buttons whose clicks run client-side script on a voucherController
 * object instead of posting back. Page_PreLoad attaches the controls, CollectControls exposes the
 * same instances under string keys, and Type returns the controller type string for the step.
 * Submission arrives through the AJAX-callable NSubmitButton_Click. It hands the work to the
 * current navigator step controller, turns a PlatformException into a startup script built from
 * the return payload, and answers with the page's client scripts.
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
    public class MipSelectFromSourceVoucher : NavigatorStepPage
    {
        protected override void Page_PreLoad()
        {
            // The style is applied before the container is attached; the 90% height is relative to
            // the parent element, so the grid fills most of the step area.
            gridContainer.AddStyle("padding-left:5px; padding-right:5px; padding-top:9px; padding-bottom:8px;height:90% ");
            // Controls are attached in this order, so the grid container comes first and the grid
            // header placeholder last.
            AddControls(gridContainer);
            AddControls(this.btnSaleOrder);
            AddControls(this.btnIntendOrder);
            AddControls(this.btnRunPraSet);
            AddControls(this.btnColumn);
            AddControls(this.btnClear);
            AddControls(this.btnNext);
            AddControls(this.btnExit);
            AddControls(this.gridHeader);
        }

        protected override void Page_LoadComplete(PageLoadContext context) {
            base.Page_LoadComplete( context);
           
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // Keys are the lookup names, not the control IDs: the grid container is listed as
            // divVoucherGrid although its ID is gridContainer. The dictionary holds the same
            // instances that Page_PreLoad attaches.
            return new Dictionary<string, Control>
                                   {
                                        {"btnSaleOrder", this.btnSaleOrder},
                                        {"btnIntendOrder", this.btnIntendOrder},
                                        {"btnColumn", this.btnColumn},
                                        {"divVoucherGrid",this.gridContainer },
                                        {"btnRunPraSet", this.btnRunPraSet},
                                        {"btnClear", this.btnClear}, 
                                        {"btnNext",this.btnNext},
                                        {"btnExit",this.btnExit},
            {"gridHeader", this.gridHeader},
                                   };
        }

        readonly HtmlGenericControl gridContainer = new HtmlGenericControl("div") { ID = "gridContainer" };
        /// <summary>
        /// Every button has no text set here and a client click ending in return false, which
        /// cancels the browser's default action so the click only runs the named script.
        /// </summary>
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnSaleOrder = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() {ID= "btnSaleOrder",UseSubmitBehavior =false, CssClass = "btn_normal", Width =new Unit("100px"), Text = null , OnClientClick=" voucherController.SelectSaleOrder();return false;"};
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnIntendOrder = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() {ID= "btnIntendOrder",UseSubmitBehavior =false, CssClass = "btn_normal", Width =new Unit("100px"), Text = null , OnClientClick=" voucherController.SelectIntendSaleOrder();return false;"};
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnRunPraSet = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() {ID= "btnRunPraSet",UseSubmitBehavior =false, CssClass = "btn_normal", Width =new Unit("100px"), Text = null , OnClientClick="voucherController.RunPraSet();return false;"};
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnColumn = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() {ID= "btnColumn",UseSubmitBehavior =false, CssClass = "btn_normal", Width =new Unit("100px"), Text = null , OnClientClick="btnColumnSet_Click();return false;"};
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnClear = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() {ID= "btnClear",UseSubmitBehavior =false, CssClass = "btn_normal", Width =new Unit("100px"), Text = null , OnClientClick="voucherController.ClearAllData();return false;"};
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnNext = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() {ID= "btnNext",UseSubmitBehavior=false, CssClass = "btn_normal", Width =new Unit("100px"), Text = null, OnClientClick="voucherController.ExcuteNavigator('next');return false;"};
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnExit = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() {ID= "btnExit",UseSubmitBehavior=false, CssClass = "btn_normal", Width =new Unit("100px"), Text = null, OnClientClick="voucherController.ExcuteNavigator('exit');return false;"};
        readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder gridHeader = new PlaceHolder() { ID = "gridHeader" };
        /// <summary>
        /// Starts empty so that the Type getter fills it on first read.
        /// </summary>
        private string type = string.Empty;
        protected override string Type
        {
            get
            {
                // The first read stores the string and later reads return the cached value;
                // nothing else in this class writes the field, so every read gives the same
                // string.
                if (string.IsNullOrEmpty(this.type))
                {
                    // The value has the "TypeName,AssemblyName" form of an assembly-qualified type
                    // name.
                    this.type = "Ufida.T.MP.UIP.Mip_SelectSourceVoucherController,Ufida.T.MP.UIP_RWS";
                }
                return this.type;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This is the AJAX entry point and takes no arguments: it marks the request as a postback,
        /// then lets ProcessPostData supply the PageLoadContext and call the overload below with
        /// it.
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
            // __EVENTTARGET is the standard form field naming the control that raised the
            // postback; that control is taken out of the form before the step controller runs.
            this.Form.Controls.Remove(this.FindControl(this.Request.Form["__EVENTTARGET"]));
            // If CurrentController is not a NavigatorStepControllerBase, the as cast yields null
            // and the call throws NullReferenceException, which is not a PlatformException and is
            // therefore rethrown.
            try
            {

                (this.CurrentController as NavigatorStepControllerBase).submitButton_Click();
            }
            catch (Exception e)
            {
                if (e is PlatformException)
                {
                    // On a PlatformException the script text comes from the return payload, not
                    // from the exception.
                    EAPJsUrls = this.ReturnPayload.Data.ToString();
                    // Drops the first seven characters, one leading character plus the six of the
                    // prefix literal. A seven-character payload gives an empty string, and a
                    // shorter one makes Substring throw ArgumentOutOfRangeException.
                    EAPJsUrls = EAPJsUrls.Substring(1 + "tplus/".Length);
                } 
                else
                {
                    // Any other exception propagates unchanged; the bare throw keeps its stack
                    // trace.
                    throw;
                }
            }
            // The code is set the same way whether or not the controller threw a
            // PlatformException.
            context.Code = "0";
            context.Data = Page.ClientScript.Scripts;
            // Registered under the key url with script tags added; when no PlatformException
            // occurred, the script is the empty string.
            ClientScript.RegisterStartupScript(GetType(), "url", EAPJsUrls, true);
            return context;
        }
    }
}
