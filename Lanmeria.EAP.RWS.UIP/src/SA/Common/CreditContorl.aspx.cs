/*
 * Builds the sales credit-control prompt page. On load it reads the "UnPassed" query value and
 * uses it to pick either the customer entry (index 0) or the user entry (index 1) from a per-user
 * SaleControlParameterDTO array kept in session. It then fills the error label from the SA
 * resources and puts formatted amounts into the label's "{0}" placeholder. The entry's ControlMode
 * decides whether the password prompt and the cancel button are shown. Page_PreLoad adds the
 * controls that Page_Load later fills. The two Ajax methods pass a typed password to
 * ISaleControlService for the customer or the user check.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Web;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.BAP.Base.Util;
using Ufida.T.SA.Interface;
using Ufida.T.SM.UIP.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.SA.DTO;

namespace Lanmeria.EAP.RWS.UIP.SA.Common
{
    /// <summary>
    /// Client script reaches the Ajax methods below under this namespace name.
    /// </summary>
    [AjaxNamespace("SAHelper")]
    public class CreditContorl : PageAspx
    {
        /// <summary>
        /// These hidden fields send the chosen ControlMode and the UnPassed value to client script.
        /// </summary>
        private readonly HtmlInputHidden controlMode = new HtmlInputHidden
        {
            ID = "controlMode"
        };
        private readonly HtmlInputHidden unPassedType = new HtmlInputHidden
        {
            ID = "unPassedType"
        };
        private readonly Label errorMessageLabel = new Label
        {
            ID = "errorMessageLabel"
        };
        private readonly Label Label1 = new Label
        {
            ID = "Label1"
        };

        /// <summary>
        /// The password box keeps the prompt's tab order (300 to 302) and limits input to 18
        /// characters.
        /// </summary>
        private readonly TextBox PasswordTextBox = new TextBox
        {
            ID = "PasswordTextBox",
            TextMode = TextBoxMode.Password,
            Height = new Unit("15px"),
            MaxLength = 18,
                TabIndex = 300
        };

        /// <summary>
        /// Returning false from OnClientClick stops the postback, so okClick handles confirmation
        /// on the client.
        /// </summary>
        private readonly Button ConfirmButton = new Button
        {
            ID = "ConfirmButton",
            OnClientClick = "okClick();return false;",
                TabIndex = 301
        };

        private readonly Button Button1 = new Button
        {
            ID = "Button1",
            OnClientClick = "cancelClick()",
                TabIndex = 302
        };

        protected override void Page_PreLoad()
        {
            AddControls(controlMode);
            AddControls(unPassedType);
            AddControls(errorMessageLabel);
            AddControls(Label1);
            AddControls(PasswordTextBox);
            AddControls(ConfirmButton);
            AddControls(Button1);

        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            //解决内容刷新问题。
            Response.Buffer = true;
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1); //设置为昨天过期。这样下次会继续从服务器上传新的页面。
            Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1)); //同上。
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
            new BasePage().RegCtlCss(this);
            // Registering the type exposes the [AjaxMethod] members to client script.
            Utility_RWS.RegisterTypeForAjax(typeof(CreditContorl));
            unPassedType.Value = Request.QueryString["UnPassed"];

            var userInfo = SessionStateManager.GetSession<Ufida.T.EAP.DataStruct.Context.UserInfo>("UserInfo");
            var userID = userInfo.UserID.ToString();
            // The session key is per user, so user ID 5 gives "SaleCreditControlParameter_5".
            string SSName = "SaleCreditControlParameter_" + userID;
            int index;
            // Any UnPassed value other than "Customer" or "User", including a missing one, returns
            // early, which leaves the title, captions and error text unset.
            if (unPassedType.Value == "Customer")
                index = 0;
            else if (unPassedType.Value == "User")
                index = 1;
            else
                return;

            // The session value must be an array with an entry at index; the as-cast yields null
            // for any other type.
            SaleControlParameterDTO[] parameterDTO = TPContext.Current.Session[SSName] as SaleControlParameterDTO[];
            var errorMessage = parameterDTO[index].ErrorMessage;
            // ErrorMessage holds a resource key, not display text.
            errorMessageLabel.Text =this.GetGlobalResourceObject("SA", errorMessage).ToString();

            // The SA09069 template is formatted below with the rounded amount as {0} and the
            // currency name as {1}.
            string templStr = this.GetGlobalResourceObject("SA", "SA09069").ToString();
            var numF1 = parameterDTO[index].GetDynamicFieldValue("creditCompareValue");
            var numF2 = parameterDTO[index].GetDynamicFieldValue("nativeCurrencyName");
            var numF4 = parameterDTO[index].GetDynamicFieldValue("saleCreditline");    //客户累计销售额
            var numF5 = parameterDTO[index].GetDynamicFieldValue("clerkCreditQuantity");    //成交量
            // Only these six message keys get amounts added; every other key shows its resource
            // text unchanged.
            if (("SA09013".Equals(errorMessage) || "SA09026".Equals(errorMessage) || "SA09025".Equals(errorMessage)) || //销售额
                ("SA09066".Equals(errorMessage) || "SA09067".Equals(errorMessage) || "SA09068".Equals(errorMessage)))    //成交量
            {
                if (numF1 != null)
                {
                    // For example, creditCompareValue 1234.565 rounds away from zero to "1234.57",
                    // and the currency name is appended right after it.
                    string strOfStorage = Math.Round(Decimal.Parse(numF1.ToString()), 2,
                        MidpointRounding.AwayFromZero).ToString();
                    if (numF2 != null)
                    {
                        strOfStorage += numF2.ToString();
                    }
                    if ("SA09013".Equals(errorMessage) || "SA09026".Equals(errorMessage) || "SA09025".Equals(errorMessage))
                    {
                        // The accumulated sales figure is formatted only for the sales-amount
                        // keys, and the clerk quantity only for the volume keys.
                        if (numF4 != null)
                        {
                            string strOfCredited = Math.Round(Decimal.Parse(numF4.ToString()), 2,
                                MidpointRounding.AwayFromZero).ToString();
                            strOfStorage += string.Format(templStr, strOfCredited, Convert.ToString(numF2));
                        }
                    }
                    if ("SA09066".Equals(errorMessage) || "SA09067".Equals(errorMessage) || "SA09068".Equals(errorMessage))
                    {
                        if (numF5 != null)
                        {
                            string strOfClerkCreditQuantity = Math.Round(Decimal.Parse(numF5.ToString()), 2,
                                MidpointRounding.AwayFromZero).ToString();
                            strOfStorage += string.Format(templStr, strOfClerkCreditQuantity, Convert.ToString(numF2));
                        }
                    }
                    // For example, text "Over limit {0}" becomes "Over limit 1234.57" plus the
                    // currency name and any formatted template text.
                    errorMessageLabel.Text = errorMessageLabel.Text.Replace("{0}", strOfStorage);
                }
            }

            // Mode "0" hides the password prompt, mode "1" shows everything, and any other mode
            // hides both the password prompt and the cancel button.
            controlMode.Value = parameterDTO[index].ControlMode.ToString();
            if (controlMode.Value == "0")
            {
                Label1.Visible = false;
                PasswordTextBox.Visible = false;
            }
            else if (controlMode.Value == "1")
            { }
            else
            {
                Label1.Visible = false;
                PasswordTextBox.Visible = false;
                // The script finds the cancel button by the element id 'Button1', so it depends on
                // the rendered id matching the control ID.
                ClientScript.RegisterStartupScript(this.Page.GetType(), "Startup", "<script language='javascript'>document.getElementById('Button1').style.display = 'none';</script>");
            }

            // Each caption comes from a resource key and is converted with ToString, so a missing
            // key throws here.
            Page.Title = this.GetGlobalResourceObject("SA", "ClientTip_Common_CreditContorl").ToString();
            ConfirmButton.Text = this.GetGlobalResourceObject("SA", "ClientTip_Common_Affirmance").ToString();
            ConfirmButton.CssClass = "btn_normal";
            Button1.Text = this.GetGlobalResourceObject("SA", "ClientTip_Common_Cancel").ToString();
            Button1.ToolTip = this.GetGlobalResourceObject("SA", "ClientTip_Common_CancelToolTip").ToString();
            Button1.CssClass = "btn_normal";
            ConfirmButton.ToolTip = this.GetGlobalResourceObject("SA", "ClientTip_Common_AffirmanceToolTip").ToString();
            Label1.Text = this.GetGlobalResourceObject("SA", "ClientTip_Common_Password").ToString();
        }

        /// <summary>
        /// 客户信用控制密码验证
        /// </summary>
        /// <param name="password">客户控制密码</param>
        /// <returns>密码验证结果</returns>
        [AjaxMethod]
        public bool CustomerCreditControlValidatePassword(string password)
        {
            // Each call fetches the service afresh and returns its validation result unchanged to
            // the client.
            var service = ServiceFactory.getService<ISaleControlService>() as ISaleControlService;
            return service.CustomerCreditControlValidatePassword(password);
        }

        /// <summary>
        /// 业务员信用控制密码验证
        /// </summary>
        /// <param name="password">业务员控制密码</param>
        /// <returns>密码验证结果</returns>
        [AjaxMethod]
        public bool UserCreditControlValidatePassword(string password)
        {
            var service = ServiceFactory.getService<ISaleControlService>() as ISaleControlService;
            return service.UserCreditControlValidatePassword(password);
        }
    }
}
