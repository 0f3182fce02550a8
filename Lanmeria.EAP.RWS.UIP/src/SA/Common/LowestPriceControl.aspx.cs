/*
 * Shows a grid of lowest-price-control rows and a message, and may ask for a password depending on
 * a control mode. Page_PreLoad adds the declared controls to the page. On the first request,
 * Page_Load reads the current user's parameter DTO and DataTable from the session, both stored
 * under keys ending in the user id. It then drops the price column if the user lacks the field
 * right, localizes the column names, binds the grid and shows or hides controls for the mode.
 * Client script can check a password through the Ajax method LowPriceControlValidatePassword. Both
 * session entries must already exist before the first request.
 */
using System;
using System.Data;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SM.UIP.Base;

namespace Lanmeria.EAP.RWS.UIP.SA.Common
{
    [AjaxNamespace("LowestPriceControl")]
    public class LowestPriceControl : PageAspx
    {
        /// <summary>
        /// Hidden input that passes the control mode, as a string, to the browser.
        /// </summary>
        private readonly HtmlInputHidden controlMode = new HtmlInputHidden
        {
            ID = "controlMode"
        };
        private readonly Label errorMessageLabel = new Label
        {
            ID = "errorMessageLabel",
            ForeColor = System.Drawing.ColorTranslator.FromHtml("#c13003")
        };
        private readonly TongGrid GridDoc1 = new TongGrid
        {
            ID = "GridDoc1",
            ColumnSizeable = true,
            Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("300px"),
            Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("100%")
        };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label
        {
            ID = "Label1"
        };
        /// <summary>
        /// With the two buttons, takes tab indexes 301 to 303 so keyboard focus moves from the
        /// password to OK to Cancel.
        /// </summary>
        private readonly TextBox PasswordTextBox = new TextBox
        {
            ID = "PasswordTextBox",
            TextMode = Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBoxMode.Password,
            MaxLength = 18,
            TabIndex = 301
        };
        /// <summary>
        /// The click handler returns okClick's result to the button's client click.
        /// </summary>
        private readonly Button ConfirmButton = new Button
        {
            ID = "ConfirmButton",
            OnClientClick = "return okClick()",
            TabIndex = 302
        };
        private readonly Button Button1 = new Button
        {
            ID = "Button1",
            OnClientClick = "cancelClick()",
            TabIndex = 303
        };
        protected override void Page_PreLoad()
        {
            AddControls(new Control[] { controlMode });
            // The font size is set before the label is added.
            errorMessageLabel.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            AddControls(new Control[] { errorMessageLabel });
            AddControls(new Control[] { GridDoc1 });
            AddControls(new Control[] { Label1 });
            AddControls(new Control[] { PasswordTextBox });
            AddControls(new Control[] { ConfirmButton });
            AddControls(new Control[] { Button1 });
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Replaces the text of the element with id SA_LowestPriceControl_000 with the SA
            // resource of the same key, before the base handler runs.
            context.AddResults(new ReplaceTextResult[] {
            new ReplaceTextResult()
            {
                Id = "SA_LowestPriceControl_000",
                Text = this.GetGlobalResourceObject("SA", "SA_LowestPriceControl_000")
            }
            });
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // The expiry is set a day in the past and the response is marked no-cache and
            // no-store, so the browser fetches the page again instead of showing a stored copy of
            // the session data.
            base.Response.Buffer = true;
            base.Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1d);
            base.Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1d));
            base.Response.Expires = 0;
            base.Response.CacheControl = "no-cache";
            base.Response.Cache.SetNoStore();
            new Ufida.T.SM.UIP.Base.BasePage().RegCtlCss(this);
            // Makes the [AjaxMethod] members of this page callable from client script under the
            // LowestPriceControl namespace.
            Utility_RWS.RegisterTypeForAjax(typeof(LowestPriceControl));
            if (!this.Page.IsPostBack)
            {
                GridDoc1.AllowPaging = false;
                string sUserId = (TPContext.Current.User as UserInfo).UserID.ToString();
                // For user id 5, the keys are LowPriceControlParameter_5 and
                // LowPriceControlTable_5.
                SaleControlParameterDTO saleControlParameterDTO = TPContext.Current.Session["LowPriceControlParameter_" + sUserId] as SaleControlParameterDTO;
                DataTable lowPriceControlTable = TPContext.Current.Session["LowPriceControlTable_" + sUserId] as DataTable;
                string resourcename = saleControlParameterDTO.ErrorMessage;
                // ErrorMessage holds an SA resource key, not display text.
                this.errorMessageLabel.Text = this.GetGlobalResourceObject("SA",resourcename).ToString();
                IHoldFieldAuthService holdFieldAuthService = ServiceFactory.getService() as IHoldFieldAuthService;
                string voucherCode = Request.QueryString["voucherCode"];
                // The SalePrice field right is checked against the voucher code from the query
                // string. The column is removed by its resource-key name, so this must run before
                // the loop below renames the columns.
                if (!holdFieldAuthService.IsHasFieldAuth(sUserId, voucherCode, "SalePrice"))
                {
                    lowPriceControlTable.Columns.Remove("ClientTip_LowestPriceControlEdit_007");
                }
                // Each column name is an SA resource key and is replaced by its localized text.
                // The table is the same object held in the session, so the removal and the renames
                // also change the session copy.
                for (int i = 0; i < lowPriceControlTable.Columns.Count; i++)
                {
                    string afterName = this.GetGlobalResourceObject("SA",lowPriceControlTable.Columns[i].ColumnName).ToString();
                    lowPriceControlTable.Columns[i].ColumnName = afterName;
                }
                GridDoc1.DataSource = lowPriceControlTable;
                GridDoc1.DataBind();
                controlMode.Value = saleControlParameterDTO.ControlMode.ToString();
                // Mode 0 hides the password prompt. Mode 1 shows everything. Any other value, for
                // example 2, also hides the password and hides Button1 through a startup script.
                if (controlMode.Value == ((short)0).ToString())
                {
                    Label1.Visible = false;
                    PasswordTextBox.Visible = false;
                }
                else if (controlMode.Value != ((short)1).ToString())
                {
                    Label1.Visible = false;
                    PasswordTextBox.Visible = false;
                    base.ClientScript.RegisterStartupScript(
                       Page.GetType(), "Startup", "<script language='javascript'>document.getElementById('Button1').style.display = 'none';</script>"
                    );
                }
            }
            // Button texts and tooltips are set on every request, postbacks included, outside the
            // first-request block.
            this.Button1.Text = this.GetGlobalResourceObject("SA", "ClientTip_Common_Cancel").ToString();
            Button1.ToolTip = this.GetGlobalResourceObject("SA", "ClientTip_Common_CancelToolTip").ToString();
            this.Button1.CssClass = "btn_normal";
            // The OK text comes from the UA resource class, while the other texts come from SA.
            this.ConfirmButton.Text = this.GetGlobalResourceObject("UA", "btnOK").ToString();
            this.ConfirmButton.ToolTip = this.GetGlobalResourceObject("SA", "ClientTip_Common_AffirmanceToolTip").ToString();
            this.Label1.Text = this.GetGlobalResourceObject("SA", "ClientTip_Common_Password").ToString();
            this.ConfirmButton.CssClass = "btn_normal";
        }
        /// <summary>
        /// Passes the password typed in the browser to the sale control service and returns its yes
        /// or no answer to the client.
        /// </summary>
        [AjaxMethod]
        public bool LowPriceControlValidatePassword(string password)
        {
            ISaleControlService saleControlService = ServiceFactory.getService() as ISaleControlService;
            return saleControlService.LowestPriceControlValidatePassword(password);
        }
    }
}
