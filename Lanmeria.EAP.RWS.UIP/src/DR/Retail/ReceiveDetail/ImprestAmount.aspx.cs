/*
 * Builds a small dialog where the user enters an imprest amount next to a read-only running
 * balance passed in the query string. Page_PreLoad styles and adds two labels, two decimal input
 * boxes, a hidden field and OK and Cancel buttons. Both buttons run a client function and return
 * false, so clicking them does not post back. On the first request Page_Load fills localized texts
 * through InitCulture, hooks the client value-change handler, zeroes the entry box and loads the
 * balance. The class is registered for AjaxPro under the RE_ImprestAmount namespace.
 */
using System;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Ufida.T.EAP.Mvc;
using AjaxPro;
using Ufida.T.EAP.Common;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.QueryExt;
using Ufida.T.EAP.QueryExt.Interface;
using Lanmeria.EAP.RWS.Base.Common;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.UIP.Base;
using Ufida.T.BAP.Web.ExceptionHandler;
using Ufida.T.UIP.Base.ExceptionHandler;


namespace Lanmeria.EAP.RWS.UIP.DR.Retail.ReceiveDetail
{
    [AjaxPro.AjaxNamespace("RE_ImprestAmount")]
    public class ImprestAmount : PageAspx
    {
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label labImprestAmount = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label()
        {
            ID = "labImprestAmount",
            Visible = true
        };

        private readonly Ufida.T.EAP.WebControls.NumTextBox txtImprestAmount = new Ufida.T.EAP.WebControls.NumTextBox()
        {
            ID = "txtImprestAmount",
            Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("196px"),
            Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("20px")
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label labImprestBalanceAmount = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label()
        {
            ID = "labImprestBalanceAmount",
            Visible = true
        };

        private readonly Ufida.T.EAP.WebControls.NumTextBox txtImprestBalanceAmount = new Ufida.T.EAP.WebControls.NumTextBox()
        {
            ID = "txtImprestBalanceAmount",
            Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("196px"),
            Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("20px")
        };

        private readonly HiddenField txtHiddenField = new HiddenField()
        {
            ID = "txtHiddenField"
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button()
        {
            ID = "btnOK",
            CssClass = "btn_normal",
            AccessKey = "o",
            OnClientClick = "btnOK_Click();return false;"
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancle = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button()
        {
            ID = "btnCancle",
            CssClass = "btn_normal",
            AccessKey = "c",
            UseSubmitBehavior = false,
            OnClientClick = "btnCancel_Click();return false;"
        };

        protected override void Page_PreLoad()
        {

            labImprestAmount.AddStyle("font-size: 12px;");

            this.AddControls(labImprestAmount);
            // Both amount boxes accept decimals with up to 9 integer digits and 2 decimal places,
            // for example 123456789.99.
            txtImprestAmount.Attributes["fieldtype"] = "Decimal";
            txtImprestAmount.Attributes["intlength"] = "9";
            txtImprestAmount.Attributes["precision"] = "2";
            this.AddControls(txtImprestAmount);

            labImprestBalanceAmount.AddStyle("font-size: 12px;");

            this.AddControls(labImprestBalanceAmount);
            txtImprestBalanceAmount.Attributes["fieldtype"] = "Decimal";
            txtImprestBalanceAmount.Attributes["intlength"] = "9";
            txtImprestBalanceAmount.Attributes["precision"] = "2";
            this.AddControls(txtImprestBalanceAmount);
            this.AddControls(txtHiddenField);
            this.AddControls(btnOK);
            this.AddControls(btnCancle);
        }
        protected override void Page_LoadComplete(Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Ajax registration runs on every request, postbacks included, while the control setup
            // below runs only on the first request.
            Utility.RegisterTypeForAjaxNonDefaultScript(typeof(ImprestAmount));
            if (!this.IsPostBack)
            {
                this.InitCulture();

                // 控件增加OnValueChange事件
                this.txtImprestAmount.OnValueChange = "OnValueChangedHandler";
                // 初始值
                this.txtImprestAmount.Value = 0;

                // 考虑兼容性，使用只读而不使用编辑状态只读
                // 备用金累计使用
                this.txtImprestBalanceAmount.ReadOnly = true;
                this.txtImprestBalanceAmount.Value = Convert.ToDouble(this.Request["ImprestBalanceAmount"]);



                // The hidden field keeps the raw query-string text, so when the parameter is
                // absent it stays empty while the balance box shows 0.
                this.txtHiddenField.Value = this.Request["ImprestBalanceAmount"];
            }
        }

        protected void InitCulture()
        {
            // Each button text comes from the UA resource set, and a missing key leaves that
            // button without text. The tooltip repeats the text with the shortcut that matches the
            // button's AccessKey.
            object cancel = this.GetGlobalResourceObject("UA", "btnOK");
            if (cancel != null)
            {
                this.btnOK.Text = cancel.ToString();
                this.btnOK.ToolTip = cancel.ToString() + "(Alt+O)";
            }
            object ok = this.GetGlobalResourceObject("UA", "btnCancel");
            if (ok != null)
            {
                this.btnCancle.Text = ok.ToString();
                this.btnCancle.ToolTip = ok.ToString() + "(Alt+C)";
            }
            // The page title and the amount label share the RE_ReceiveDetail_00003 resource, and
            // the balance label uses RE_ReceiveDetail_00004.
            this.Title = this.GetGlobalResourceObject("RE", "RE_ReceiveDetail_00003");
            this.labImprestAmount.Text = this.GetGlobalResourceObject("RE", "RE_ReceiveDetail_00003");
            this.labImprestBalanceAmount.Text = this.GetGlobalResourceObject("RE", "RE_ReceiveDetail_00004");
        }

    }
}
