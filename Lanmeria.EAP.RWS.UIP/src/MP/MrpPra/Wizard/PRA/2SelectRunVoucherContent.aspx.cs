/*
 * Wizard step page that lays out a grid container and a row of toolbar buttons, each of which runs
 * a client-side voucherController or page function instead of posting back. The server controller
 * that drives the step depends on the requirement source reported by the PRA voucher service: the
 * Type property maps that source to a controller type name and caches it. Page_PreLoad styles the
 * controls and adds them, and CollectControls exposes them under key names. The AJAX submit path
 * marks the request as a postback, runs the navigator controller's submit, and turns a
 * PlatformException into a startup script built from the return payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Ufida.T.EAP.DataStruct;
using Ufida.T.BAP.Web.Base;
using Ufida.T.MP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.BAP.Web.Config;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Log;
using Ufida.T.BAP.Web.Constants;
using Ufida.T.EAP.Resource;
using Ufida.T.EAP.QueryExt.Interface;

using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;

using Ufida.T.BAP.Web.Navigator;
using Lanmeria.EAP.TSystem.Core;

using Lanmeria.EAP.RWS.Base.Abstractions;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.PRA
{
    public partial class _2SelectRunVoucherContent : NavigatorStepPage
    {        
        #region 控件定义
        /// <summary>
        /// Holds the voucher grid; it is exposed under the key divVoucherGrid rather than its ID.
        /// </summary>
        private readonly HtmlGenericControl gridContainer = new HtmlGenericControl(@"div") {ID = @"gridContainer"};
        /// <summary>
        /// Each toolbar button has UseSubmitBehavior off and an OnClientClick that ends in return
        /// false, so a click only runs its script function in the browser; Text starts empty here.
        /// </summary>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnSaleOrder = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button {ID = @"btnSaleOrder",UseSubmitBehavior = false,CssClass = @"btn_normal",Width = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(@"100px"),Text = @"",OnClientClick = @" voucherController.SelectSaleOrder();return false;"};
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnIntendOrder = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button {ID = @"btnIntendOrder",UseSubmitBehavior = false,CssClass = @"btn_normal",Width = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(@"100px"),Text = @"",OnClientClick = @" voucherController.SelectIntendSaleOrder();return false;"};
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnStockRequest = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button {ID = @"btnStockRequest",UseSubmitBehavior = false,CssClass = @"btn_normal",Width = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(@"100px"),Text = @"",OnClientClick = @" voucherController.SelectStockRequest();return false;"};
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnManufacturer = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button {ID = @"btnManufacturer",UseSubmitBehavior = false,CssClass = @"btn_normal",Width = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(@"100px"),Text = @"",OnClientClick = @" voucherController.SelectManufacturer();return false;"};
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOutSource = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button {ID = @"btnOutSource",UseSubmitBehavior = false,CssClass = @"btn_normal",Width = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(@"100px"),Text = @"",OnClientClick = @" voucherController.SelectOutSource();return false;"};
        /// <summary>
        /// Unlike the other buttons it has no fixed width and calls the page-level
        /// btnColumnSet_Click function rather than a voucherController method.
        /// </summary>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnColumn = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button {ID = @"btnColumn",UseSubmitBehavior = false,CssClass = @"btn_normal",Text = @"",OnClientClick = @"btnColumnSet_Click();return false;"};
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnSetting = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button {ID = @"btnSetting",UseSubmitBehavior = false,CssClass = @"btn_normal",Width = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(@"100px"),Text = @"",OnClientClick = @"voucherController.QuickSetting();return false;" };
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnRunPraSet = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { ID = @"btnRunPraSet", UseSubmitBehavior = false, CssClass = @"btn_normal", Width = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(@"100px"), Text = @"", OnClientClick = @"voucherController.RunPraSet();return false;" };
        /// <summary>
        /// Set 15px wider than the other fixed-width buttons.
        /// </summary>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnClearBom = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { ID = @"btnClearBom", UseSubmitBehavior = false, CssClass = @"btn_normal", Width = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(@"115px"), Text = @"", OnClientClick = @"voucherController.ClearBom();return false;" };
        #endregion

        protected override void Page_PreLoad()
        {
            // The grid container is added first, then the buttons one at a time; only the first
            // button gets an 8px left margin, the rest get 2px.
            this.gridContainer.AddStyle(@"width:690px;padding-left:5px; padding-right:5px; padding-top:9px; padding-bottom:8px;");
            AddControls(new global::Lanmeria.EAP.TSystem.Web.UI.Control[]{ gridContainer});
            this.btnSaleOrder.AddStyle(@"margin-left:8px");
            AddControls(new global::Lanmeria.EAP.TSystem.Web.UI.Control[] { btnSaleOrder, });
            this.btnIntendOrder.AddStyle(@"margin-left:2px");
            AddControls(new global::Lanmeria.EAP.TSystem.Web.UI.Control[] { btnIntendOrder, });
            this.btnStockRequest.AddStyle(@"margin-left:2px");
            AddControls(new global::Lanmeria.EAP.TSystem.Web.UI.Control[] { btnStockRequest, });
            this.btnManufacturer.AddStyle(@"margin-left:2px");
            AddControls(new global::Lanmeria.EAP.TSystem.Web.UI.Control[] { btnManufacturer, });
            this.btnOutSource.AddStyle(@"margin-left:2px");
            AddControls(new global::Lanmeria.EAP.TSystem.Web.UI.Control[] { btnOutSource, });
            this.btnColumn.AddStyle(@"margin-left:2px");
            AddControls(new global::Lanmeria.EAP.TSystem.Web.UI.Control[] { btnColumn, });
            this.btnSetting.AddStyle(@"margin-left:2px");
            AddControls(new global::Lanmeria.EAP.TSystem.Web.UI.Control[] { btnSetting, });
            this.btnRunPraSet.AddStyle(@"margin-left:2px");
            AddControls(new global::Lanmeria.EAP.TSystem.Web.UI.Control[] { btnRunPraSet, });
            this.btnClearBom.AddStyle(@"margin-left:2px");
            AddControls(new global::Lanmeria.EAP.TSystem.Web.UI.Control[] { btnClearBom, });
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Returns a new map on every call; entries are not in the order the controls were added in
        /// Page_PreLoad, and every key except divVoucherGrid matches its control's ID.
        /// </summary>
        protected override Dictionary<string, global::Lanmeria.EAP.TSystem.Web.UI.Control> CollectControls()
        {
            return new Dictionary<string, global::Lanmeria.EAP.TSystem.Web.UI.Control>
            {
            { @"btnSaleOrder", btnSaleOrder },
            { @"btnIntendOrder", btnIntendOrder },
            { @"btnStockRequest", btnStockRequest },
            { @"btnColumn", btnColumn },
            { @"divVoucherGrid", gridContainer },
            { @"btnSetting", btnSetting },
            { @"btnManufacturer", btnManufacturer },
            { @"btnOutSource", btnOutSource },
            { @"btnRunPraSet", btnRunPraSet },
            { @"btnClearBom", btnClearBom },
            };
        }

        /// <summary>
        /// Resolved when the page instance is created and used only by Type to look up the
        /// requirement source.
        /// </summary>
        private IPraVoucherService praVoucherService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IPraVoucherService;
        /// <summary>
        /// Cache for the controller type name; an empty value means it has not been resolved yet.
        /// </summary>
        private string type = "";
        /// <summary>
        /// 获取当前页面的类型
        /// </summary>
        /// <returns>当前页面的类型</returns>
        protected override string Type
        {
            get
            {
                //该步骤中不同的需求来源需要加载不同的控制器，目前只有两种需求来源：销售预估，委外委制
                if (string.IsNullOrEmpty(this.type))
                {
                    // Queried only while the cache is empty; if the source matches neither known
                    // value the cache stays empty, so every later read queries the service again
                    // and returns an empty string.
                    Ufida.T.MP.DTO.PraSourceTypeDTO dto = this.praVoucherService.FindPraSourceType();
                    // e.g. a SourceType of FromIntend_SaleOrder yields the
                    // PraFromIntend_SaleOrderController type name in the Ufida.T.MP.UIP_RWS
                    // assembly.
                    if (dto.SourceType == "FromIntend_SaleOrder")
                    {
                        this.type = "Ufida.T.MP.UIP.PraFromIntend_SaleOrderController,Ufida.T.MP.UIP_RWS";
                    }

                    if (dto.SourceType == "FromOutSource_Manufacturer")
                    {
                        // The two checks are independent, and a SourceType of
                        // FromOutSource_Manufacturer selects the manufacturer-voucher controller
                        // in the same assembly.
                        this.type = "Ufida.T.MP.UIP.PraFromManufacturerVoucherController,Ufida.T.MP.UIP_RWS";
                    }
                }
                return this.type;
            }
        }

        #region 重载按钮响应方法
        /***
          * receives a webservice call from the client
          ***/
        [AjaxPro.AjaxMethod()]
        public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext NSubmitButton_Click()
        {
            // Set before ProcessPostData so the base processing treats this AJAX call as a
            // postback; the lambda drops the overload's return value because that overload fills
            // and returns the same context.
            IsPostBack = true;

            return ProcessPostData(ctx =>
            {
                NSubmitButton_Click(ctx);
            });
        }

        public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext NSubmitButton_Click(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            string returnURL = "";
            // The control named by the posted __EVENTTARGET field is taken off the form before the
            // step controller runs.
            this.Form.Controls.Remove(FindControl(Request.Form["__EVENTTARGET"]));
            try
            {
                ((Ufida.T.BAP.Web.Navigator.NavigatorStepControllerBase)CurrentController).submitButton_Click();
            }
            catch (Exception e)
            {
                // PlatformException is absorbed and its return payload becomes the script; any
                // other exception is rethrown to the AJAX caller.
                if (e is Ufida.T.EAP.ErrorInfo.PlatformException)
                {
                    returnURL = ReturnPayload.Data.ToString();
                    // Skips seven leading characters (the six-character prefix length plus one); a
                    // payload shorter than that throws here.
                    returnURL = returnURL.Substring("tplus/".Length + 1);
                }
                else
                {
                    throw;
                }
            }
            // Reports code 0 even when a PlatformException was absorbed; the scripts are read into
            // Data before the url script is registered, and when the submit succeeded the
            // registered url script is empty.
            context.Code = "0";
            context.Data = this.Page.ClientScript.Scripts;
            this.ClientScript.RegisterStartupScript(GetType(), "url", returnURL, true);

            return context;

        }
        #endregion
    }
}
