/*
 * Builds a voucher print query page in code. A search control and template-settings, preview,
 * print and cancel buttons are created as fields, added in Page_PreLoad and handed out under fixed
 * names by CollectControls. The default controller is loaded by reflection. The two AjaxPro
 * methods pass the post to the current controller, which returns a client script, and send the
 * page's scripts back in the returned context.
 */
using System.Collections.Generic;
using System.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using System.Reflection;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using System.Web.Script.Serialization;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.BAP.Web;
using Ufida.T.BAP.Web.Exceptions;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.SearchControl;
using Ufida.T.GL.UIP.Controls;
using Ufida.T.GL.UIP.Infrastructure;
using Ufida.T.GL.UIP.GLDoc;
using Ufida.T.EAP.Excel;

using Ufida.T.FI.Web;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.GLDoc
{
    public class DOCPrint : TongPage
    {
        private string currentPrintTemplate;

        #region 控件
        /// <summary>
        /// The print and preview buttons validate this control on the client through
        /// window['CommonSearchControl1'], so its ID must stay in step with those scripts.
        /// </summary>
        private readonly SimpleSearchControl CommonSearchControl1 = new SimpleSearchControl
        {
            ID = "CommonSearchControl1",
            SearchStyle = Ufida.T.EAP.QueryExt.DTO.SearchStyle.Viriable,
            Visible = true,
            Width = new Unit("100%")
        };

        /// <summary>
        /// The client handler always ends with return false, so this button never posts back and
        /// only loads the GLDoc template settings in the browser.
        /// </summary>
        private readonly Button printTemplateSettingButton = new Button
        {
            ID = "printTemplateSettingButton",
            CssClass = "btn_normal",
            TabIndex = 1,
            Width = new Unit("100px"),
            OnClientClick = "LoadPrintTempalteSettings('GLDoc');return false"
        };

        /// <summary>
        /// A false result from the search control's Validate cancels the click before any post
        /// reaches previewButton_Click; the print button uses the same check.
        /// </summary>
        private readonly Button previewButton = new Button
        {
            ID = "previewButton",
            CssClass = "btn_normal",
            TabIndex = 3,
            OnClientClick = "if(!window['CommonSearchControl1'].Validate()){return false;}"
        };

        private readonly Button printButton = new Button
        {
            ID = "printButton",
            CssClass = "btn_normal",
            TabIndex = 4,
            OnClientClick = "if(!window['CommonSearchControl1'].Validate()){return false;}"
        };

        private readonly Button cancelButton = new Button
        {
            ID = "cancelButton",
            CssClass = "btn_normal",
            TabIndex = 5,
            UseSubmitBehavior = false,
            OnClientClick = "return $$CancelClick();"
        };
        #endregion

        protected override void Page_PreLoad()
        {
            AddControls(CommonSearchControl1);
            AddControls(printTemplateSettingButton);
            AddControls(previewButton);
            AddControls(printButton);
            AddControls(cancelButton);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// 选择打印模板时使用
        /// </summary>
        protected string CurrentPrintTemplate
        {
            get { return currentPrintTemplate; }
        }

        /// <summary>
        /// Creates the controller by type name from the Ufida.T.BAP.Web_RWS assembly; the as cast
        /// gives null if the type is not found or is not an IController.
        /// </summary>
        protected override Ufida.T.BAP.Web.Base.IController GetDefaultController(ControllerContext ctx)
        {
            return Assembly.Load("Ufida.T.BAP.Web_RWS").CreateInstance("Ufida.T.BAP.Web.Voucher.VoucherSearch.VoucherSearchController") as Ufida.T.BAP.Web.Base.IController;
        }
        /// <summary>
        /// The cancel key maps to cancelButton, and the search and setFilter keys are present with
        /// null values, so no control of this page stands behind those names.
        /// </summary>
        protected override Dictionary<string, Control> CollectControls()
        {
            return new Dictionary<string, Control>()
            {
                { "printTemplateSettingButton", printTemplateSettingButton },
                { "previewButton", previewButton },
                { "printButton", printButton },
                { "cancel", cancelButton },
                { "searchControl", CommonSearchControl1 },
                { "search",null},
                { "setFilter",null}
            };
        }

        protected override string ViewName
        {
            get
            {
                return "voucherSearchView";
            }
        }
        [AjaxPro.AjaxMethod]
        public PageLoadContext printButton_Click()
        {
            // ProcessPostData supplies the context to the lambda, and its result is what the Ajax
            // caller gets. The direct cast throws InvalidCastException unless the current
            // controller is a DocPrintSearchController.
            return this.ProcessPostData((ctx) =>
            {
                string script = ((DocPrintSearchController)CurrentController).PrintButton_Click(ctx);
                ClientScript.RegisterStartupScript(this.GetType(), string.Empty, script);
                // Hands the page's registered scripts, including the one just added, back as the
                // context data.
                ctx.Data = this.Page.ClientScript.Scripts;
            });
        }
        [AjaxPro.AjaxMethod]
        public PageLoadContext previewButton_Click()
        {
            return this.ProcessPostData((ctx) =>
            {
                // Same flow as printButton_Click, except that the controller builds the preview
                // script.
                string script = ((DocPrintSearchController)CurrentController).PrintViewButton_Click(ctx);
                ClientScript.RegisterStartupScript(this.GetType(), string.Empty, script);
                ctx.Data = this.Page.ClientScript.Scripts;
            });
        }
    }
}
