/*
 * Chooses which business diagram the home page shows. A BusinessDiagram control with a fixed XML
 * config is added to the page before load. Page_Load then links a theme stylesheet and sets the
 * control's DiagramName from the VersionType request parameter and from account settings read
 * through the account-info service: account type, purchase and sales workflow flags, and whether
 * purchase or sales accounting is on. Inside a branch, several independent ifs can match, and the
 * last one that assigns wins.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.SM.SMWebControls.UFTong.BusinessDiagram;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.AccountInfo.ServiceInterface;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Aop;
namespace Lanmeria.EAP.RWS.UIP.Portal.Modules
{
    /// <summary>
    /// 引例:BusiDiagrme.aspx
    /// 描述:业务图
    /// </summary>
    public partial class BusiDiagrame : PageAspx
    {
        /// <summary>
        /// Built with the page instance and added to the control tree in Page_PreLoad, so the
        /// DiagramName set later in Page_Load is in place before the control renders.
        /// </summary>
        BusinessDiagram bus1 = new BusinessDiagram() { ID = "bus1", ConfigPath = "~/portal/XML/MainPageBusiDiagrame.xml", MustRenderHtml = true };

        public string ThemeName
        {
            get
            {
                // Convert.ToString turns a missing session value into an empty string, so a user
                // with no "Skin" in session falls back to the "Ufida" theme.
                string themeName = Convert.ToString(Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Skin"]);
                if (string.IsNullOrEmpty(themeName))
                    themeName = "Ufida";
                return themeName;
            }
        }
        protected override void Page_PreLoad()
        {
            this.AddControls(bus1);
        }
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlLink cssLink = new HtmlLink();
            // Builds a relative path such as ./../../portal/style/Ufida/Portal.css, resolves it
            // against the page into a client URL, then adds the link to the page head.
            cssLink.Href = Page.ResolveUrl("./../../portal/style/" + ThemeName + "/Portal.css");
            cssLink.Attributes["type"] = "text/css";
            cssLink.Attributes["rel"] = "stylesheet";
            Page.Header.Controls.Add(cssLink);


            // Lower-cased and trimmed, so a value such as " YWTPro " matches "ywtpro" below.
            string versionType = this.Request["VersionType"].ToString().ToLower().Trim();

            Ufida.T.EAP.CommonInterface.SystemManagement.AccountInfo option = (Ufida.T.EAP.CommonInterface.SystemManagement.AccountInfo)Ufida.T.EAP.Aop.ServiceFactory.getService();

            AccountInfoDTO AccoutType = (AccountInfoDTO)(option).GetAccountInfo("", "AccoutType");
            AccountInfoDTO PUWorkflow = (AccountInfoDTO)(option).GetAccountInfo("", "PUWorkflow");
            AccountInfoDTO SAWorkflow = (AccountInfoDTO)(option).GetAccountInfo("", "SAWorkflow");
            AccountInfoDTO PUEnable = (AccountInfoDTO)(option).GetAccountInfo("", "PUAccount");
            AccountInfoDTO SAEnable = (AccountInfoDTO)(option).GetAccountInfo("", "SAAccount");
            AccountInfoDTO SADefaultWorkflow = (AccountInfoDTO)(option).GetAccountInfo("", "SADefaultWorkflow");
            AccountInfoDTO SAAccountDefaultWorkflow = (AccountInfoDTO)(option).GetAccountInfo("", "SAAccountDefaultWorkflow");


            UserInfo ctx = (UserInfo)Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;

            // Only "ywtpro", "ywtstd" and "cgtstd" pick a diagram, and any other version type
            // leaves DiagramName unset.
            if (versionType == "ywtpro" || versionType == "ywtstd")
            {
                // Account type "0" leads to the indu_ diagrams and "1" (commented as commercial)
                // to the busi_ ones. Any other value leaves the name unset. This branch does not
                // return, but the "1" test that follows cannot also match.
                if (AccoutType.Value == "0")
                {
                    if (PUEnable.Value == "1")
                    {
                        if (SAEnable.Value == "1")
                        {
                            bus1.DiagramName = "indu_sainvoice_stinvoice";
                        }
                        else
                        {
                            // With sales accounting off, the sales workflow flag picks the name,
                            // and a value that is neither "1" nor "0" leaves it unset.
                            if (SAWorkflow.Value == "1")
                            {
                                bus1.DiagramName = "indu_saseparate_stinvoice";
                            }
                            else if (SAWorkflow.Value == "0")
                            {
                                bus1.DiagramName = "indu_samerger_stinvoice";
                            }
                        }
                    }
                    else if (PUWorkflow.Value == "1")
                    {
                        // These ifs are not chained, so their order matters. With SAWorkflow "1"
                        // and SAEnable "1", the name is first set to "indu_separate" and then
                        // replaced by "indu_stseparate_sainvoice".
                        if (SAWorkflow.Value == "1")
                        {
                            bus1.DiagramName = "indu_separate";
                        }
                        if (SAWorkflow.Value == "0")
                        {
                            bus1.DiagramName = "indu_separate_merger";
                        }
                        if (SAEnable.Value == "1")
                        {
                            bus1.DiagramName = "indu_stseparate_sainvoice";
                        }
                    }
                    else
                    {
                        if (SAWorkflow.Value == "1")
                        {
                            bus1.DiagramName = "indu_merger_separate";
                        }
                        if (SAWorkflow.Value == "0")
                        {
                            bus1.DiagramName = "indu_merger";
                        }
                        if (SAEnable.Value == "1")
                        {
                            bus1.DiagramName = "indu_stmerger_sainvoice";
                        }
                    }
                }
                //商贸
                if (AccoutType.Value == "1")
                {
                    if (PUEnable.Value == "1")
                    {
                        if (SAEnable.Value == "1")
                        {
                            bus1.DiagramName = "busi_sainvoice_stinvoice";
                            return;
                        }
                        else
                        {
                            if (SAWorkflow.Value == "1")
                            {
                                bus1.DiagramName = "busi_saseparate_stinvoice";
                                return;
                            }
                            if (SAWorkflow.Value == "0")
                            {
                                bus1.DiagramName = "busi_samerger_stinvoice";
                                return;
                            }
                        }
                    }
                    else if (PUWorkflow.Value == "0")
                    {
                        // This branch is reached when purchase accounting is not "1" and
                        // PUWorkflow is "0", and the else below covers every other PUWorkflow
                        // value. As in the industry branch, SAEnable "1" replaces whichever
                        // workflow name was set: SAWorkflow "0" with SAEnable "1" ends with
                        // "busi_stmerger_sainvoice".
                        if (SAWorkflow.Value == "0")
                        {
                            bus1.DiagramName = "busi_merger";
                        }
                        if (SAWorkflow.Value == "1")
                        {
                            bus1.DiagramName = "busi_merger_separate";
                        }
                        if (SAEnable.Value == "1")
                        {
                            bus1.DiagramName = "busi_stmerger_sainvoice";
                            return;
                        }
                    }
                    else
                    {
                        if (SAWorkflow.Value == "1")
                        {
                            bus1.DiagramName = "busi_separate";
                        }
                        if (SAWorkflow.Value == "0")
                        {
                            bus1.DiagramName = "busi_separate_merger";
                        }
                        if (SAEnable.Value == "1")
                        {
                            bus1.DiagramName = "busi_stseparate_sainvoice";
                            return;
                        }
                    }
                }
            }
            else if (versionType == "cgtstd")
            {
                // Any account type other than "0", an empty value included, gets the commercial
                // diagram.
                if (AccoutType.Value == "0")
                {
                    bus1.DiagramName = "cgtstd_indu";
                    return;
                }
                else
                {
                    bus1.DiagramName = "cgtstd_busi";
                    return;
                }
            }
        }
    }
}
