/*
 * Serves a small dialog for entering a finish date: a caption, a date dropdown, a tip label, and
 * OK and Cancel buttons that run client script. On the first load the texts come from global
 * resources and the date defaults to the login date. ValidateDate is exposed through AjaxPro under
 * MP_FinishDate, so client script can ask the server whether a date string converts.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Base.Util;
using Ufida.T.EAP.DataStruct;
using LoginInfoHelper = Ufida.T.EAP.DataStruct.LoginInfoHelper;
using Ufida.T.EAP.WebControls;
using System;

namespace Lanmeria.EAP.RWS.UIP.MP.Common
{
    [AjaxNamespace("MP_FinishDate")]
    public class FinishDate:PageAspx
    {
        private readonly Label finishDate = new Label(){ID = "finishDate", Visible = true};
        private readonly DateDropDown DateDropDown1 = new DateDropDown(){ID = "DateDropDown1", Width = new Unit("100px")};
        private readonly Label tipfinishDate = new Label(){ID = "tipfinishDate", Visible = true};
        private readonly Button btnOK = new Button(){ID = "btnOK", CssClass = "btn_normal", AccessKey = "o", OnClientClick = "btnOK_Click();"};
        /// <summary>
        /// UseSubmitBehavior off, plus the script's return false, keeps Cancel from posting back;
        /// only the client handler runs.
        /// </summary>
        private readonly Button btnCancle = new Button(){ID = "btnCancle", CssClass = "btn_normal", AccessKey = "c", UseSubmitBehavior = false, OnClientClick = "btnCancel_Click();return false;"};

        protected override void Page_PreLoad()
        {
            finishDate.AddStyle("font-size: 12px;");
            AddControls(finishDate);
            AddControls(DateDropDown1);
            tipfinishDate.AddStyle("font-size: 12px;");
            AddControls(tipfinishDate);
            AddControls(btnOK);
            AddControls(btnCancle);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request, postbacks included, so each response carries the AJAX
            // proxy for ValidateDate.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(FinishDate));
            // Only the first load sets texts and the default date, so a date chosen before a
            // postback is not reset to the login date.
            if (!IsPostBack)
            {
                InitCulture();
                DateTime now = LoginInfoHelper.GetLoginDate();
                DateDropDown1.Value = now;
            }
        }

        protected void InitCulture()
        {
            object btnOK = GetGlobalResourceObject("UA", "btnOK");
            // Each resource lookup is null-checked, so a missing key leaves the control's existing
            // text. The tooltip adds the access-key hint to the localized caption.
            if (btnOK != null)
            {
                this.btnOK.Text = btnOK.ToString();
                this.btnOK.ToolTip = btnOK + "(Alt+O)";
            }
            object btnCancel = GetGlobalResourceObject("UA", "btnCancel");
            if (btnCancel != null)
            {
                this.btnCancle.Text = btnCancel.ToString();
                this.btnCancle.ToolTip = btnCancel + "(Alt+C)";
            }
            object lbldate = GetGlobalResourceObject("MP", "MP_UA_FinishDate");
            if (lbldate != null)
            {
                this.finishDate.Text = lbldate.ToString();
            }
            object lbldatetip = GetGlobalResourceObject("MP", "MP_UA_FinishDateTip");
            if (lbldatetip != null)
            {
                this.tipfinishDate.Text = lbldatetip.ToString();//完工日期的填制说明
            }
        }

        [AjaxMethod]
        public bool ValidateDate(string date)
        {
            // Any exception from the conversion, of whatever type, gives false. A string the
            // converter rejects yields false, one it accepts yields true, and the converted value
            // is discarded.
            try
            {
                TPDateTime.ToDateTime(date);
                return true;
            }
            catch
            {
                return false;
            }
        }

        
    }
}
