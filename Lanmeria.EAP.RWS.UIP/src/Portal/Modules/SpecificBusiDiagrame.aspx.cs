/*
 * Renders the business diagram for the module named by the Code request parameter, and serves that
 * module's quick-function menus to client script. On each request, InitControls adds a scoped
 * stylesheet and sets DiagramName on a Diagram control that Page_PreLoad has already placed in the
 * page. Most codes map straight to one diagram; others branch on deployment type, product build,
 * the user's version type and account options. GetWorkPlanForm is registered for AjaxPro on the
 * first load and returns three capped lists of basic, voucher and report entries for a module.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Ufida.T.SM.SMWebControls.Diagram;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.SM.AccountInfo.ServiceInterface;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.EAP.DataStruct.SystemVo;
using Ufida.T.EAP.Portal.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Server;
using Ufida.T.EAP.VersionLicenseInfo.DTO;
using Ufida.T.EAP.VersionLicenseInfo.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.SM.DTO;
using Ufida.T.TUFO.Engine.UIDataService;
using Ufida.T.SM.AccountOption.Interface;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;

namespace Lanmeria.EAP.RWS.UIP.Portal.Modules
{
    /// <summary>
    /// 引例:BusiDiagrme.aspx
    /// 描述:业务图
    /// </summary>
    [AjaxPro.AjaxNamespace("_SpecificBusiDiagrame")]
    public partial class SpecificBusiDiagrame : PageAspx
    {
        /// <summary>
        /// The config path is fixed; only DiagramName varies per request, and InitControls sets it
        /// after Page_PreLoad has added the control.
        /// </summary>
        Diagram diag = new Diagram() { ID = "diag", ConfigPath = "~/portal/XML/SpecificBusiDiagrame.xml" };
        /// <summary>
        /// The account-info service is fetched once per page instance and shared by every branch of
        /// InitControls that reads account options.
        /// </summary>
        Ufida.T.EAP.CommonInterface.SystemManagement.AccountInfo accountInfo = (Ufida.T.EAP.CommonInterface.SystemManagement.AccountInfo)Ufida.T.EAP.Aop.ServiceFactory.getService();

        public string ThemeName
        {
            get
            {
                // This page ignores the session skin and always uses the "Ufida" style folder,
                // both for the common sheet and for the "me" sheet.
                return "Ufida";
            }
        }
        /// <summary>
        /// Adds the diagram control before Page_Load gives it a DiagramName.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(diag);
        }
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The signed-in user is cast to UserInfo, and its VersionType drives the "sys", "aa",
            // "cs" and "rt" choices.
            UserInfo ctx = (UserInfo)TPContext.Current.User;
            // Runs on every request, postbacks included, so the stylesheet link and DiagramName
            // are rebuilt each time; only the AjaxPro registration below is limited to the first
            // load.
            InitControls(ctx);

            if (!Page.IsPostBack)
            {
                // Registers this type under the _SpecificBusiDiagrame namespace so client script
                // can call GetWorkPlanForm.
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(SpecificBusiDiagrame));
            }
        }

        private void InitControls(UserInfo ctx)
        {
            // A SAAS deployment selects cloud variants for several codes below, for example "sys",
            // "cm", "aimarketing", "re" and POP users under "aa".
            bool isSaas = ServerConstants.GetDeploymentType() == TPDeployment.DeploymentType.SAAS;
            // Build info comes from the IBuildInfo service, and its SpecialEdition also selects
            // the cloud variants of "cm" and "aimarketing".
            var productInfo = ((ProductBuildInfo)(ServiceFactory.getService() as IBuildInfo).GetProductBuildInfo());
            // The build's version type as a string. A lower-cased value of "tpluspop"
            // short-circuits the "pu", "sa", "st" and "pda" branches before any account option is
            // read.
            var versionType = Convert.ToString(productInfo.VersionType);
            //限定域样式表
            HtmlLink cssLink = new HtmlLink();
            // Added before any module-specific sheet, so the "me" branch's extra link comes later
            // in the head and its rules win at equal specificity.
            cssLink.Href = ("~/portal/style/" + ThemeName + "/SpecificBusiDiagrame.css");
            cssLink.Attributes["type"] = "text/css";
            cssLink.Attributes["rel"] = "stylesheet";
            Page.Header.Controls.Add(cssLink);


            //业务图初始化
            String code = (Request["Code"] == null ? "" : Request["Code"].ToString()).ToLower().Trim();
            // A missing Code becomes an empty string, which no case matches, so it reaches the
            // default branch and throws. Because the code is lower-cased and trimmed first, "PU"
            // selects the "pu" case.
            switch (code)
            {
                case "sys":
                    // SAAS is tested first, so a cloud deployment gets SysModelSAAS whatever the
                    // user's version type.
                    if (isSaas)
                    {
                        diag.DiagramName = "SysModelSAAS";
                    }
                    else if (ctx.VersionType == VersionTypeEnum.Beginner
                            || ctx.VersionType == VersionTypeEnum.BusiYWTPro
                            || ctx.VersionType == VersionTypeEnum.BusiYWTStd)
                    {
                        diag.DiagramName = "SysModelYWTCWT";
                    }
                    else
                    {
                        diag.DiagramName = "SysModel";
                    }
                    break;
                case "aa":
                    // Keyed on the signed-in user's version type, not on the build's. Unlisted
                    // types fall to BasicModelYYTGMT, and POP gets a SAAS variant only when
                    // deployed that way.
                    switch (ctx.VersionType)
                    {
                        case VersionTypeEnum.BusiYWTStd:
                            diag.DiagramName = "BasicModel";
                            break;
                        case VersionTypeEnum.IndustryYYT:
                            diag.DiagramName = "BasicModelYYTGMT";
                            break;
                        case VersionTypeEnum.TradeYYT:
                            diag.DiagramName = "BasicModelYYTGMT";
                            break;
                        case VersionTypeEnum.Beginner:
                            diag.DiagramName = "BasicModel";
                            break;
                        case VersionTypeEnum.BusiYWTPro:
                            diag.DiagramName = "BasicModel";
                            break;
                        case VersionTypeEnum.IndustryYYTPro:
                            diag.DiagramName = "BasicModelYYTGMT";
                            break;
                        case VersionTypeEnum.CWTPro:
                            diag.DiagramName = "BasicModelCWT";
                            break;
                        case VersionTypeEnum.CWTStd:
                            diag.DiagramName = "BasicModelCWT";
                            break;
                        case VersionTypeEnum.POP:
                            if (isSaas)
                            {
                                diag.DiagramName = "BasicModelPOP_SAAS";
                            }
                            else
                            {
                                diag.DiagramName = "BasicModelYYTGMT";
                            }
                            break;
                        default:
                            diag.DiagramName = "BasicModelYYTGMT";
                            break;
                    }
                    break;
                case "pu":
                    // The POP build gets its own purchase diagram without reading any account
                    // options.
                    if (versionType.ToLower() == "tpluspop")
                    {
                        diag.DiagramName = "PUIndustryDefaultWorkflow_tpluspop";
                        break;
                    }
                    // The returned DTO's Value is overwritten with "0" before the switch, so the
                    // switch takes case "0" and the name chosen starts with PUIndustry.
                    AccountInfoDTO AccType = (AccountInfoDTO)accountInfo.GetAccountInfo("", "AccoutType");
                    AccType.Value = "0";
                    AccountInfoDTO PUEnable = (AccountInfoDTO)accountInfo.GetAccountInfo("", "PUAccount");
                    AccountInfoDTO PUWorflow = (AccountInfoDTO)accountInfo.GetAccountInfo("", "PUWorkflow");
                    AccountInfoDTO PUDefaultWorkflow = (AccountInfoDTO)accountInfo.GetAccountInfo("", "PUDefaultWorkflow");
                    AccountInfoDTO PUAccountDefaultWorkflow = (AccountInfoDTO)accountInfo.GetAccountInfo("", "PUAccountDefaultWorkflow");
                    //新行业版
                    String PURealEnable = PUEnable.Value;
                    switch (AccType.Value)
                    {
                        case "0":
                            // With purchase accounting on, only PUAccountDefaultWorkflow matters,
                            // and any value other than "0" gives the ...1 diagram. A PUAccount
                            // value that is neither "1" nor "0" sets no name.
                            if (PURealEnable == "1")
                            {
                                if (PUAccountDefaultWorkflow.Value == "0")
                                {
                                    diag.DiagramName = "PUIndustryAccountDefaultWorkflow0";
                                }
                                else
                                {
                                    diag.DiagramName = "PUIndustryAccountDefaultWorkflow1";
                                }
                            }
                            else if (PURealEnable == "0")
                            {
                                // This break leaves only the inner switch, and the outer break
                                // after it then ends the "pu" case. PUWorkflow "0" wins over the
                                // default-workflow flag: PUWorkflow "0" with PUDefaultWorkflow "1"
                                // still gives PUIndustryWorkflow0. Any other PUWorkflow value
                                // defers to PUDefaultWorkflow.
                                if (PUWorflow.Value == "0")
                                {
                                    diag.DiagramName = "PUIndustryWorkflow0";
                                    break;
                                }
                                if (PUDefaultWorkflow.Value == "0")
                                {
                                    diag.DiagramName = "PUIndustryDefaultWorkflow0";
                                }
                                else
                                {
                                    diag.DiagramName = "PUIndustryDefaultWorkflow1";
                                }
                            }
                            break;
                        // Follows the same rules as case "0", with names that lack the Industry
                        // part.
                        case "1":
                            //商贸
                            if (PURealEnable == "1")
                            {
                                if (PUAccountDefaultWorkflow.Value == "0")
                                {
                                    diag.DiagramName = "PUAccountDefaultWorkflow0";
                                }
                                else
                                {
                                    diag.DiagramName = "PUAccountDefaultWorkflow1";
                                }
                            }
                            else if (PURealEnable == "0")
                            {
                                if (PUWorflow.Value == "0")
                                {
                                    diag.DiagramName = "PUWorkflow0";
                                    break;
                                }
                                if (PUDefaultWorkflow.Value == "0")
                                {
                                    diag.DiagramName = "PUDefaultWorkflow0";
                                }
                                else
                                {
                                    diag.DiagramName = "PUDefaultWorkflow1";
                                }
                            }
                            break;
                    }
                    break;
                case "sa":
                    if (versionType.ToLower() == "tpluspop")
                    {
                        diag.DiagramName = "YWTSADefaultWorkflow_tpluspop";
                        break;
                    }
                    //商贸销售
                    AccountInfoDTO SAEnable = (AccountInfoDTO)accountInfo.GetAccountInfo("", "SAAccount");
                    AccountInfoDTO SAWorflow = (AccountInfoDTO)accountInfo.GetAccountInfo("", "SAWorkflow");
                    AccountInfoDTO SADefaultWorkflow = (AccountInfoDTO)accountInfo.GetAccountInfo("", "SADefaultWorkflow");
                    AccountInfoDTO SAAccountDefaultWorkflow = (AccountInfoDTO)accountInfo.GetAccountInfo("", "SAAccountDefaultWorkflow");

                    // Same pattern as "pu" but without the account-type switch. With sales
                    // accounting on, only SAAccountDefaultWorkflow is read. Otherwise SAWorkflow
                    // "0" gives YWTSAWorkflow0 and its break ends the outer case directly, while
                    // any other workflow value defers to SADefaultWorkflow. An SAAccount value
                    // that is neither "1" nor "0" leaves the name unset.
                    String SARealEnable = SAEnable.Value;
                    if (SARealEnable == "1")
                    {
                        if (SAAccountDefaultWorkflow.Value == "0")
                        {
                            diag.DiagramName = "YWTSAAccountDefaultWorkflow0";
                        }
                        else
                        {
                            diag.DiagramName = "YWTSAAccountDefaultWorkflow1";
                        }
                    }
                    else if (SARealEnable == "0")
                    {
                        if (SAWorflow.Value == "0")
                        {
                            diag.DiagramName = "YWTSAWorkflow0";
                            break;
                        }
                        if (SADefaultWorkflow.Value == "0")
                        {
                            diag.DiagramName = "YWTSADefaultWorkflow0";
                        }
                        else
                        {
                            diag.DiagramName = "YWTSADefaultWorkflow1";
                        }
                    }

                    break;
                case "esm":
                    diag.DiagramName = "ESM";
                    break;
                case "cm":
                    diag.DiagramName = "cm";
                    // The plain "cm" name stays unless the deployment is SAAS or the build is
                    // either cloud special edition; "aimarketing" below follows the same rule.
                    if (isSaas || productInfo.SpecialEdition == SpecialEditionType.CloudBeta || productInfo.SpecialEdition == SpecialEditionType.CloudExperience)
                    {
                        diag.DiagramName = "cm_cloud";
                    }
                    break;
                case "aimarketing":
                    diag.DiagramName = "aimarketing";
                    if (isSaas || productInfo.SpecialEdition == SpecialEditionType.CloudBeta || productInfo.SpecialEdition == SpecialEditionType.CloudExperience)
                    {
                        diag.DiagramName = "aimarketing_cloud";
                    }
                    break;
                case "st":
                    if (versionType.ToLower() == "tpluspop")
                    {
                        diag.DiagramName = "StockModel_tpluspop";
                        break;
                    }
                    var accountType = (AccountInfoDTO)accountInfo.GetAccountInfo("", "AccoutType");
                    accountType.Value = "0";

                    AccountInfoDTO PO = (AccountInfoDTO)accountInfo.GetAccountInfo("", "SAWorkflow");
                    AccountInfoDTO PW = (AccountInfoDTO)accountInfo.GetAccountInfo("", "PUWorkflow");
                    accountInfo.GetAccountInfo("", "ConsignManufacture");
                    // PS is read from the "SM" group, unlike the empty group used for the workflow
                    // flags. PS "0" forces SA1PU1 regardless of the workflows. Otherwise the
                    // SAWorkflow (PO) and PUWorkflow (PW) pair picks the name, so "1" and "0" give
                    // SA1PU0, and a flag outside "0"/"1" matches no pair and leaves DiagramName
                    // unset.
                    AccountInfoDTO PS = (AccountInfoDTO)accountInfo.GetAccountInfo("SM", "PS");

                    if (PS.Value == "0")
                    {
                        diag.DiagramName = "SA1PU1";
                        break;
                    }
                    else
                    {
                        if (PO.Value == "0" && PW.Value == "0")
                        {
                            diag.DiagramName = "SA0PU0";
                            break;
                        }
                        if (PO.Value == "0" && PW.Value == "1")
                        {
                            diag.DiagramName = "SA0PU1";
                            break;
                        }
                        if (PO.Value == "1" && PW.Value == "1")
                        {
                            diag.DiagramName = "SA1PU1";
                            break;
                        }
                        if (PO.Value == "1" && PW.Value == "0")
                        {
                            diag.DiagramName = "SA1PU0";
                            break;
                        }
                    }
                    break;

                case "pda":
                    if (versionType.ToLower() == "tpluspop")
                    {
                        diag.DiagramName = "PDASA00";
                        break;
                    }
                    AccountInfoDTO PS1 = (AccountInfoDTO)accountInfo.GetAccountInfo("SM", "PS");
                    AccountInfoDTO PDA = (AccountInfoDTO)accountInfo.GetAccountInfo("SM", "PDA");
                    AccountInfoDTO STW = (AccountInfoDTO)accountInfo.GetAccountInfo("", "SAWorkflow");
                    AccountInfoDTO WTW = (AccountInfoDTO)accountInfo.GetAccountInfo("", "PUWorkflow");

                    // As in "st", PS "0" gives the all-enabled name. Otherwise the SAWorkflow
                    // (STW) and PUWorkflow (WTW) pair picks it, and a pair outside "0"/"1" falls
                    // through to PDASA11 below instead of leaving the name unset.
                    if (PS1.Value == "0")
                    {
                        diag.DiagramName = "PDASA11";
                        break;
                    }
                    if (STW.Value == "1" && WTW.Value == "1")
                    {
                        diag.DiagramName = "PDASA11";
                        break;
                    }
                    if (STW.Value == "0" && WTW.Value == "1")
                    {
                        diag.DiagramName = "PDASA01";
                        break;
                    }
                    if (STW.Value == "0" && WTW.Value == "0")
                    {
                        diag.DiagramName = "PDASA00";
                        break;
                    }
                    if (STW.Value == "1" && WTW.Value == "0")
                    {
                        diag.DiagramName = "PDASA10";
                        break;
                    }
                    diag.DiagramName = "PDASA11";
                    break;
                case "arap":
                    AccountInfoDTO SAAccountInfo = (AccountInfoDTO)accountInfo.GetAccountInfo("", "SAAccount");
                    AccountInfoDTO WAAccountInfo = (AccountInfoDTO)accountInfo.GetAccountInfo("", "PUAccount");
                    // The order sets precedence: both accounting flags, then sales only, then
                    // purchase only, then neither. For example, SAAccount "0" with PUAccount "1"
                    // gives BussModelSA0PU1.
                    if (WAAccountInfo.Value == "1" && SAAccountInfo.Value == "1")
                    {
                        diag.DiagramName = "BussModelSA1PU1";
                        break;
                    }
                    if (SAAccountInfo.Value == "1")
                    {
                        diag.DiagramName = "BussModelSA1PU0";
                        break;
                    }
                    if (WAAccountInfo.Value == "1")
                    {
                        diag.DiagramName = "BussModelSA0PU1";
                        break;
                    }
                    diag.DiagramName = "BussModel";
                    break;
                case "cs":
                    AccountInfoDTO PsInfo = accountInfo.GetAccountInfo("", "PS");
                    AccountInfoDTO PCReprintInfo = accountInfo.GetAccountInfo("", "DocPrint");
                    AccountInfoDTO CSInfo = accountInfo.GetAccountInfo("", "CS");
                    // Beginner users always get BankModelYWT. Otherwise CS "1" picks a GMTAndYYT
                    // model whose suffix follows DocPrint, and any other CS value also falls back
                    // to BankModelYWT.
                    if (ctx.VersionType == VersionTypeEnum.Beginner)
                    {
                        diag.DiagramName = "BankModelYWT";
                    }
                    else if (CSInfo.Value == "1")
                    {
                        if (PCReprintInfo.Value == "1")
                        {
                            diag.DiagramName = "BankModel_GMTAndYYT_PS";
                        }
                        else
                        {
                            diag.DiagramName = "BankModel_GMTAndYYT_PSNoDocPrint";
                        }
                    }
                    else
                    {
                        diag.DiagramName = "BankModelYWT";
                    }

                    break;
                case "gl":
                    diag.DiagramName = "GeneralLedger_ProAccount";
                    break;
                case "fireport":
                    diag.DiagramName = "T_UFO";
                    break;
                case "mp":
                    diag.DiagramName = "MP";
                    break;
                case "mr":
                    diag.DiagramName = "MR";
                    break;
                case "mrp":
                    diag.DiagramName = "MRP";
                    break;
                case "dm":
                    diag.DiagramName = "DM";
                    break;
                case "pr":
                    diag.DiagramName = "PR";
                    break;
                case "me":
                    // Retail options come from the account-option service, not the account-info
                    // service. Retail "1" takes precedence over NewRetail, so when both are set
                    // the name is ME_RE.
                    IAccountOptionService enableService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccountOptionService;
                    AccInformationDTO retailDTO = null;
                    retailDTO = enableService.GetAccountInfo("SM", "Retail");
                    AccInformationDTO NewRetail = null;
                    NewRetail = enableService.GetAccountInfo("SM", "NewRetail");
                    if (retailDTO.Value == "1")
                        diag.DiagramName = "ME_RE";
                    else if (NewRetail.Value == "1")
                        diag.DiagramName = "ME_NewRE";
                    else
                        diag.DiagramName = "ME";

                    // A second stylesheet, only for this module, appended after the common one.
                    HtmlLink MEcssLink = new HtmlLink();
                    MEcssLink.Href = ("~/portal/style/" + ThemeName + "/SpecificBusiDiagrame_ME.css");
                    MEcssLink.Attributes["type"] = "text/css";
                    MEcssLink.Attributes["rel"] = "stylesheet";
                    Page.Header.Controls.Add(MEcssLink);
                    break;
                case "re":
                    // A SAAS deployment picks the cloud variant, and "re_new" below follows the
                    // same rule with _NEW names.
                    if (ServerConstants.GetDeploymentType() == TPDeployment.DeploymentType.SAAS)
                    {
                        diag.DiagramName = "RE_CLOUD";
                    }
                    else
                    {
                        diag.DiagramName = "RE";
                    }
                    break;
                case "re_new":
                    if (ServerConstants.GetDeploymentType() == TPDeployment.DeploymentType.SAAS)
                    {
                        diag.DiagramName = "RE_CLOUD_NEW";
                    }
                    else
                    {
                        diag.DiagramName = "RE_NEW";
                    }
                    break;
                case "di":
                    diag.DiagramName = "DI";
                    break;
                case "dim":
                    diag.DiagramName = "DIM";
                    break;
                case "lm":
                    diag.DiagramName = "LM";
                    break;
                case "am":
                    diag.DiagramName = "AM";
                    break;
                case "es":
                    diag.DiagramName = "ES";
                    break;
                case "om":
                    diag.DiagramName = "OM";
                    break;
                case "mc":
                    diag.DiagramName = "MC";
                    break;
                case "rt":
                    // Only the combination of a SAAS deployment and a POP user gets the SAAS
                    // report center.
                    if (isSaas && ctx.VersionType == VersionTypeEnum.POP)
                    {
                        diag.DiagramName = "RP_Center_SAAS";
                    }
                    else
                    {
                        diag.DiagramName = "RP_Center";
                    }
                    break;
                case "wa":
                    diag.DiagramName = "WA0";
                    break;
                case "pw":
                    diag.DiagramName = "PW0";
                    break;
                case "in":
                    diag.DiagramName = "IN0";
                    break;
                case "sr":
                    diag.DiagramName = "SR_001";
                    break;
                case "srtax":
                    diag.DiagramName = "SRTAX01";
                    break;
                case "cpm":
                    diag.DiagramName = "CPM";
                    break;
                case "qm":
                    diag.DiagramName = "QM";
                    break;
                case "em":
                    diag.DiagramName = "EM";
                    break;
                case "wl":
                    diag.DiagramName = "WL";
                    break;
                default:
                    // Reached for an empty or unknown Code. Nothing in InitControls or Page_Load
                    // catches the exception, so it propagates out of Page_Load.
                    throw new Exception("RequestUrl中没有Code参数");
            }
        }

        /// <summary>
        /// 通过快捷功能的Code参数动态获得快捷功能菜单
        /// </summary>
        /// <param name="name">快捷功能的Code参数</param>
        /// <returns>菜单项列表</returns>
        [AjaxPro.AjaxMethod]
        public Dictionary<string, List<WorkPlanFormView>> GetWorkPlanForm(string name)
        {
            // Translates the lower-case module codes used by InitControls into the names the
            // work-plan service expects, for example "pu" to "Purchase". The checks are
            // independent, case-sensitive ifs, and a name not listed, such as "om", passes through
            // unchanged.
            if (name == "aa")
            {
                name = "BasicItem";
            }
            if (name == "st")
            {
                name = "Stock";
            }
            if (name == "pda")
            {
                name = "PDA";
            }
            if (name == "sa")
            {
                name = "Sales";
            }
            if (name == "lm")
            {
                name = "LM";
            }
            if (name == "pu")
            {
                name = "Purchase";
            }
            if (name == "arap")
            {
                name = "Business";
            }
            if (name == "cs")
            {
                name = "Bank";
            }
            if (name == "gl")
            {
                name = "GL";
            }
            if (name == "sr")
            {
                name = "SR";
            }
            if (name == "fireport")
            {
                name = "FiReport";
            }
            if (name == "mp")
            {
                name = "MP";
            }
            if (name == "mr")
            {
                name = "MR";
            }
            if (name == "mrp")
            {
                name = "MRP";
            }
            if (name == "esm")
            {
                name = "esm";
            }
            if (name == "in")
            {
                name = "in";
            }
            if (name == "cpm")
            {
                name = "CPM";
            }
            if (name == "qm")
            {
                name = "QM";
            }
            if (name == "em")
            {
                name = "EM";
            }
            if (name == "wl")
            {
                name = "WL";
            }
            if (name == "RE_new")
            {
                name = "RE_new";
            }
            // Concatenating with string.Empty turns null into an empty string, so the filter step
            // runs only for a non-empty name.
            if ((string.Empty + name) != string.Empty)
            {
                FilterInfo.FilterParameter(name);
            }
            // Three separate queries fetch the basic, voucher and report lists for the same
            // translated name.
            IWorkPlanForm service = (IWorkPlanForm)ServiceFactory.getService();

            DataTable basicTable = service.GetWorkPlatFormList(name, Ufida.T.EAP.Portal.DTO.WorkPlanForm.ListType.Basic).DataTable;
            DataTable voucherTable = service.GetWorkPlatFormList(name, Ufida.T.EAP.Portal.DTO.WorkPlanForm.ListType.Voucher).DataTable;
            DataTable reportTable = service.GetWorkPlatFormList(name, Ufida.T.EAP.Portal.DTO.WorkPlanForm.ListType.Report).DataTable;
            UserInfo ctx = (UserInfo)Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            VersionTypeEnum versionType = 0;
            if (ctx != null)
            {
                versionType = ctx.VersionType;
            }
            List<WorkPlanFormView> basicFormList = new List<WorkPlanFormView>();
            List<WorkPlanFormView> voucherFormList = new List<WorkPlanFormView>();
            List<WorkPlanFormView> reportFormList = new List<WorkPlanFormView>();
            foreach (DataRow row in basicTable.Rows)
            {
                // The count is checked before adding, so at most 11 basic entries are kept, in the
                // table's row order; a table with 20 rows yields its first 11.
                if (basicFormList.Count >= 11)
                {
                    break;
                }
                WorkPlanFormView workPlanView = new WorkPlanFormView();
                // Each row must carry Code, Name and RequestUrl columns, and Name becomes the
                // entry's display Text.
                workPlanView.Code = row["Code"].ToString();
                workPlanView.Text = row["Name"].ToString();
                workPlanView.Url = row["RequestUrl"].ToString();
                basicFormList.Add(workPlanView);
            }
            foreach (DataRow row in voucherTable.Rows)
            {
                // Voucher and report lists are capped at 8 entries each by the same
                // check-before-add rule.
                if (voucherFormList.Count >= 8)
                {
                    break;
                }
                WorkPlanFormView workPlanView = new WorkPlanFormView();
                workPlanView.Code = row["Code"].ToString();
                workPlanView.Text = row["Name"].ToString();
                workPlanView.Url = row["RequestUrl"].ToString();
                voucherFormList.Add(workPlanView);
            }
            foreach (DataRow row in reportTable.Rows)
            {
                if (reportFormList.Count >= 8)
                {
                    break;
                }
                WorkPlanFormView workPlanView = new WorkPlanFormView();
                workPlanView.Code = row["Code"].ToString();
                workPlanView.Text = row["Name"].ToString();
                workPlanView.Url = row["RequestUrl"].ToString();
                reportFormList.Add(workPlanView);
            }

            // All three keys are always present, each holding a list that may be empty.
            Dictionary<string, List<WorkPlanFormView>> dictionary = new Dictionary<string, List<WorkPlanFormView>>();
            dictionary.Add("Basic", basicFormList);
            dictionary.Add("Voucher", voucherFormList);
            dictionary.Add("Report", reportFormList);
            return dictionary;
        }
    }
}
