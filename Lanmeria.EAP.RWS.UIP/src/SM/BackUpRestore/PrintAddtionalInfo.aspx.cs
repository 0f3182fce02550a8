/*
 * A page for editing the print additional-info text and a flag that says whether it is printed.
 * Page_Load reads the "f" query value into fromFlag, hides the help link on single-machine
 * deployments, and fills the checkbox and textbox on the first load through
 * showPrintAdditionalInfo. Both the read and the AJAX write in Click choose between a
 * per-data-source path and a general IBack path. The choice depends on fromFlag, the user's admin
 * status and the data source name. Errors in either path go to the exception handler for the page
 * instead of propagating.
 */
using System;
using System.Web;
using System.Web.UI;
using AjaxPro;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.RWS.Base;
using Ufida.T.EAP.Account.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.Interface;
using Ufida.T.UIP.Base.ExceptionHandler;
namespace Lanmeria.EAP.RWS.UIP.SM.BackUpRestore
{
    [AjaxNamespace("SM_PrintAddtionalInfo")]
    public class PrintAddtionalInfo : BasePage
    {
        /// <summary>
        /// The help link, the checkbox and the textbox are handed to AddControls in that order,
        /// each in its own call.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.helplink.AddStyle("position: absolute; right: 5px; top: 5px;");
            this.AddControls(new[]
            {
                this.helplink
            });
            this.IsPrint.AddStyle("margin: 0;vertical-align: bottom;");
            this.AddControls(new[]
            {
                this.IsPrint
            });
            this.AddControls(new[]
            {
                this.txtAdditionalInfo
            });
        }

        /// <summary>
        /// Adds two ReplaceTextResult entries keyed by id, one for the theme name and one for a
        /// global resource string, before the base implementation runs.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new[]
            {
                new ReplaceTextResult
                {
                    Id = "ThemeName",
                    Text = base.ThemeName
                }
            });
            context.AddResults(new[]
            {
                new ReplaceTextResult
                {
                    Id = "Resources.Common.CommonCodeIsNull",
                    Text = base.GetGlobalResourceObject("Common", "CommonCodeIsNull")
                }
            });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Utility_RWS.RegisterTypeForAjax(typeof(PrintAddtionalInfo));
            // A value of -1 marks the response as already expired, so the browser requests the
            // page again rather than reusing a cached copy.
            base.Response.Expires = -1;
            // Any non-empty "f" value makes fromFlag select the per-data-source branches below.
            this.fromFlag = base.Request.QueryString["f"];
            if (GetDeplymentType() == Ufida.T.EAP.DataStruct.Context.TPDeployment.DeploymentType.SingleMachine)
            {
                this.helplink.Visible = false;
            }
            if (!base.Page.IsPostBack)
            {
                this.showPrintAdditionalInfo();
            }
        }
        public Ufida.T.EAP.DataStruct.Context.TPDeployment.DeploymentType GetDeplymentType()
        {
            return (ServiceFactory.getService() as ISystemRunTime).GetDeploymentType();
        }

        [AjaxMethod]
        public void Click(bool isChecked, string val)
        {
            try
            {
                var userInfo = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
                if (!userInfo.IsLogin)
                {
                    throw new SessionException();
                }
                string versionType = Convert.ToString(userInfo.VersionType);
                string ds_Code = string.Empty;
                // A null val throws here, and the catch block below handles it.
                string additionalInfo = val.Trim();
                int printFlag = isChecked ? 1 : 0;
                // Unchecking discards the text. For example, isChecked false with val "abc" gives
                // additionalInfo "" and printFlag 0.
                if (printFlag == 0)
                {
                    additionalInfo = string.Empty;
                }
                // A non-empty fromFlag, a non-admin user and a data source other than "UFTSYTEM"
                // (compared case-insensitively) together send the write to the "PrintDefaultLogo"
                // account record. Every other case uses IBack.
                if (!string.IsNullOrEmpty(this.fromFlag) && !userInfo.IsAdmin && userInfo.DataSource.ToUpperInvariant() != "UFTSYTEM")
                {
                    IAccountOptionService accountOptionService = ServiceFactory.getService() as IAccountOptionService;
                    AccInformationDTO accountInfo = accountOptionService.GetAccountInfo("PrintDefaultLogo");
                    // The enable flag comes from the isChecked argument. The value is the trimmed
                    // text, or empty when unchecked.
                    accountInfo.IsEnable = isChecked;
                    accountInfo.Value = additionalInfo;
                    accountOptionService.UpdateAccInformation(userInfo.DataSource, accountInfo, true);
                }
                else
                {
                    // ds_Code is still empty at this point, so the general write always receives
                    // an empty code.
                    this.back.UpdatePrintAdditionalInfo(ds_Code, versionType, additionalInfo, printFlag);
                }
                // The success alert is registered only after one of the two writes returns. An
                // exception skips it.
                base.Page.ClientScript.RegisterClientScriptBlock(base.GetType(), "", "TalertOnServer('设置打印附加信息成功!',5,function(){window.close()})", true);
            }
            catch (Exception objE)
            {
                ExceptionHandlerFactory.GetExceptionHandler(objE).Handle(base.Page);
            }
        }

        protected void showPrintAdditionalInfo()
        {
            try
            {
                var userInfo = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
                Ufida.T.EAP.Data.UFTable printAdditionalInfo;
                // This read condition also requires a single-machine deployment, unlike the write
                // in Click. So a non-empty fromFlag on any other deployment still reads the
                // general info.
                if (!string.IsNullOrEmpty(this.fromFlag) && GetDeplymentType() == Ufida.T.EAP.DataStruct.Context.TPDeployment.DeploymentType.SingleMachine && !userInfo.IsAdmin && userInfo.DataSource.ToUpperInvariant() != "UFTSYTEM")
                {
                    printAdditionalInfo = this.back.GetPrintAdditionalInfoByDsName(userInfo.DataSource);
                }
                else
                {
                    printAdditionalInfo = this.back.GetPrintAdditionalInfo();
                }

                // An empty table leaves the field defaults in place: IsPrint checked and an empty
                // textbox.
                if (printAdditionalInfo.Count != 0)
                {
                    // Column 0 holds the text and column 1 holds the flag. A DBNull flag makes
                    // Convert.ToInt32 throw, and the catch block handles it.
                    string additionalInfo = printAdditionalInfo.DataTable.Rows[0][0].ToString();
                    int printFlag = Convert.ToInt32(printAdditionalInfo.DataTable.Rows[0][1]);
                    this.txtAdditionalInfo.Text = additionalInfo;
                    // A flag other than 1 or 0 leaves IsPrint at its default of checked.
                    if (printFlag == 1)
                    {
                        this.IsPrint.Checked = true;
                    }
                    if (printFlag == 0)
                    {
                        this.IsPrint.Checked = false;
                    }
                }
            }
            catch (Exception objE)
            {
                ExceptionHandlerFactory.GetExceptionHandler(objE).Handle(base.Page);
            }
        }

        private readonly HtmlGenericControl helplink = new HtmlGenericControl("div")
        {
            ID = "helplink"
        };

        private readonly CheckBox IsPrint = new CheckBox
        {
            ID = "IsPrint",
            Checked = true,
            Text = "是否打印附加信息"
        };

        private readonly TextBox txtAdditionalInfo = new TextBox
        {
            ID = "txtAdditionalInfo",
            Width = new Unit("240"),
            Text = ""
        };

        /// <summary>
        /// IBack serves both read paths and the general write path.
        /// </summary>
        private IBack back = (IBack)ServiceFactory.getService();

        /// <summary>
        /// Stays empty unless Page_Load finds a "f" query value.
        /// </summary>
        private string fromFlag = string.Empty;
    }
}
