/*
 * Runs a dialog page that exports data templates, grouped into categories, to Excel files and then
 * zips the results. On every request, Page_Load reads the requested group, builds groupurl and
 * loads listGroup. Page_LoadComplete renders the category radios from listGroup, skipping
 * categories the account options or the user's permissions leave empty. On the first request only,
 * LoadData binds the grid to the permitted templates of the current group. The OK button calls the
 * Ajax method ButtOk_Click, which starts ExecExport asynchronously; SetExportResult caches the
 * script that ExecExport returns. The client polls GetImportStatus and GetExportResult, which read
 * and clear cache entries keyed by GetCacheKey(session ID).
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Web;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.UIP.App_Code.SmartGrid;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Newtonsoft.Json;
using Ufida.T.AA.DTO.UserDefineArticle;
using Ufida.T.AA.Interface.UserDefineArticle;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Web.ImportExport;
using Ufida.T.DotNetFramework.DataAccess;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Domains.Util;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.EAP.DTS.DTO;
using Ufida.T.EAP.DTS.Interface;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.Print.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.CommonInterface;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.VoucherSetting.Interface;
using IDataTransfer = Ufida.T.AA.Interface.IDataTransfer;

#endregion

namespace Lanmeria.EAP.RWS.UIP.SM.DTS
{
    /// <summary>
    /// The Ajax namespace exposes the [AjaxMethod] members to client script under this name.
    /// Page_Load passes this type to RegisterTypeForAjax so that client calls to ButtOk_Click,
    /// GetImportStatus, GetExportResult, RefreshTaskTime and ExportDataMethod can be dispatched.
    /// </summary>
    [AjaxNamespace("SYSExportData")]
    public class SYSExportData : DialogPageBase
    {
        /// <summary>
        /// Built in Page_Load from the request path plus every query-string pair except group. It
        /// is then sent to the 'groupurl' placeholder through RWSURLToAxpUrl. Example:
        /// /p.aspx?a=1&amp;group=Voucher gives /p.aspx?a=1, so client script can add a different
        /// group value.
        /// </summary>
        public string groupurl = string.Empty;
        /// <summary>
        /// Current export category. Page_Load and ButtOk_Click overwrite it from the group query
        /// value and fall back to BaseRecord when that value is empty. LoadGroupRadio uses it to
        /// check a radio, LoadData uses it to choose templates, and ExecExport uses it to send
        /// PrintTemp exports down their own path.
        /// </summary>
        public string group = "BaseRecord";

        /// <summary>
        /// Shares GroupName Import with the other server radios and with the HTML radios that
        /// LoadGroupRadio writes. AutoPostBack makes a change of selection post the page back.
        /// </summary>
        private readonly RadioButton RButtEnum = new RadioButton
        {
            ID = "RButtEnum",
            Text = "导出枚举档案",
            GroupName = "Import",
            Checked = false,
            AutoPostBack = true,
            Width = new Unit("93px")
        };

        /// <summary>
        /// Its text is a localized resource assigned in Page_PreLoad, unlike the other radios,
        /// whose text is set inline.
        /// </summary>
        private readonly RadioButton RButtOriginal = new RadioButton
        {
            ID = "RButtOriginal",
            GroupName = "Import",
            AutoPostBack = true,
            Width = new Unit("93px")
        };

        /// <summary>
        /// The price book radio uses a wider width than the other two radios to fit its longer
        /// text.
        /// </summary>
        private readonly RadioButton RButtPriceText = new RadioButton
        {
            ID = "RButtPriceText",
            Text = "导出价格本数据",
            GroupName = "Import",
            AutoPostBack = true,
            Width = new Unit("112px")
        };

        private readonly CheckBox CheckBoxSelect = new CheckBox
        {
            ID = "CheckBoxSelect",
            EnableViewState = true
        };

        private readonly CheckBox CheckBoxAllSelect = new CheckBox
        {
            ID = "CheckBoxAllSelect"
        };

        /// <summary>
        /// Registered with the page in Page_PreLoad. The per-row conditions that ExecExport decodes
        /// arrive through ExportDataGridRow.TbHidSqlValue in ButtOk_Click.
        /// </summary>
        private readonly TextBox tbHidSql = new TextBox
        {
            ID = "tbHidSql",
            CssClass = "textfield"
        };

        /// <summary>
        /// Added disabled with view state off, so its state is rebuilt from the initializer on each
        /// request. Its text is filled from the Account resources in Page_PreLoad.
        /// </summary>
        private readonly LinkButton link2 = new LinkButton
        {
            ID = "link2",
            CssClass = "CssLink",
            Enabled = false,
            BorderWidth = new Unit("0px"),
            EnableTheming = true,
            EnableViewState = false
        };

        //控制停用数据是否要导出
        private readonly CheckBox CheckBoxStop = new CheckBox
        {
            ID = "CheckBoxStop"
        };

        /// <summary>
        ///     提示语句控件
        /// </summary>
        private readonly Label PrintTips = new Label
        {
            ID = "PrintTips",
            ForeColor = System.Drawing.ColorTranslator.FromHtml("#C13003"),
            Visible = false,
            Text = ""
        };

        /// <summary>
        /// OnClientClick returns the value of the client Check() function, so a false result
        /// cancels the click. The export itself is started through the ButtOk_Click Ajax method.
        /// </summary>
        private readonly Button ButtOk = new Button
        {
            ID = "ButtOk",
            CssClass = "btn_normal big",
            AccessKey = "o",
            OnClientClick = "return Check();"
        };

        /// <summary>
        /// Returning false after CancelWin() keeps the button from posting back. On the first load,
        /// Page_Load also writes a matching onclick attribute.
        /// </summary>
        private readonly Button ButtCancel = new Button
        {
            ID = "ButtCancel",
            OnClientClick = "CancelWin(); return false;",
            CssClass = "btn_normal big",
            AccessKey = "c"
        };

        /// <summary>
        /// LoadData binds this grid either to a TemplateDTO list or, for PrintTemp, to a JSON
        /// string of the print template table. Page_LoadComplete adds it to the page results.
        /// </summary>
        private readonly GridViewResult ExportDataGrid = new GridViewResult();

        /// <summary>
        /// Services are resolved from ServiceFactory when the page object is constructed. Fields
        /// cast with "as" become null if the service has another type, while the direct casts on
        /// oprtLog and aInfo throw instead.
        /// </summary>
        private readonly IDTS dts = ServiceFactory.getService() as IDTS;

        /// <summary>
        /// Records the successful export under SYS9103 in ExportDataMethod and ExecExport.
        /// </summary>
        private readonly IOperationLogService oprtLog = (IOperationLogService)ServiceFactory.getService();
        private readonly AccountInfo aInfo = (AccountInfo)ServiceFactory.getService();

        private readonly IAccountOptionService accountOptionService =
            ServiceFactory.getService() as IAccountOptionService;

        /// <summary>
        /// Writes to the ImportExport.log logger. ExecExport, SetExportResult, RefreshTaskTime and
        /// ButtOk_Click log through it instead of rethrowing.
        /// </summary>
        private readonly ILog logSrv = LogManager.GetLogger("ImportExport.log", "SYSExportData");

        /// <summary>
        /// Filled in Page_Load from dts.GetTemplateGroup() and iterated by LoadGroupRadio during
        /// Page_LoadComplete, so Page_Load must run first. The as-cast yields null if the service
        /// returns another IList type.
        /// </summary>
        private List<TemplateGroupDTO> listGroup = new List<TemplateGroupDTO>();
        /// <summary>
        /// Resolved once per page instance like the other services above.
        /// </summary>
        private readonly IVoucherService voucherInfoService = ServiceFactory.getService() as IVoucherService;
        /// <summary>
        /// Prefix for the per-session cache key. GetCacheKey joins it to the session ID: session
        /// abc gives exportData_abc. Under that key the code stores HasClick, ExportResult,
        /// OperateLogs, ExportFileName and ExportDataExceptionRes.
        /// </summary>
        private string _cacheDataKey = "exportData";
        private string cbAllId = string.Empty;

        /// <summary>
        /// Output folder, built as the site root plus \Templates. Page_Load and ButtOk_Click set
        /// it; ExportDataMethod recomputes it when it is empty. Both export paths create the folder
        /// if it is missing before they zip.
        /// </summary>
        private string path;

        /// <summary>
        /// Adds the server controls before load and fills in the localized texts that the field
        /// initializers leave unset. The texts come from the Account and Common global resources.
        /// </summary>
        protected override void Page_PreLoad()
        {
            // Controls are added in the same order as the fields are declared; the markup
            // placement of each comes from its ID.
            AddControls(RButtEnum);
            RButtOriginal.Text =
                     GetGlobalResourceObject("Account", "Account1155");
            AddControls(RButtOriginal);
            AddControls(RButtPriceText);
            AddControls(CheckBoxSelect);
            AddControls(CheckBoxAllSelect);
            AddControls(tbHidSql);
            link2.Text =
                GetGlobalResourceObject("Account", "Account1159");
            AddControls(link2);
            CheckBoxStop.Text =
                    GetGlobalResourceObject("Account", "Account1160");
            AddControls(CheckBoxStop);
            AddControls(PrintTips);
            // OK and Cancel take their caption and tooltip from shared Common resources rather
            // than Account.
            ButtOk.Text = GetGlobalResourceObject("Common", "CommonOK");
            ButtOk.ToolTip = GetGlobalResourceObject("Common", "CommonOK_Tip");
            AddControls(ButtOk);
            ButtCancel.Text = GetGlobalResourceObject("Common", "CommonCancel");
            ButtCancel.ToolTip = GetGlobalResourceObject("Common", "CommonCancel_Tip");
            AddControls(ButtCancel);
        }


        /// <summary>
        /// Sends the grid and a list of placeholder replacements to the client. Each
        /// ReplaceTextResult pairs a placeholder Id in the markup with localized text or computed
        /// HTML. This runs after Page_Load, so groupurl, listGroup and group are already set for
        /// this request.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(ExportDataGrid);
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Account.Account1148",
                Text =
                    GetGlobalResourceObject("Account", "Account1148")
            });
            // The URL built in Page_Load goes through RWSURLToAxpUrl before it replaces the
            // groupurl placeholder.
            context.AddResults(new ReplaceTextResult
            {
                Id = "groupurl",
                Text = groupurl.RWSURLToAxpUrl()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ThemeName",
                Text = ThemeName
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Account.Account1153",
                Text = GetGlobalResourceObject("Account", "Account1153")
            });
            // The radio HTML is rebuilt on every request, postbacks included, so the category list
            // follows the current account options and permissions.
            context.AddResults(new ReplaceTextResult
            {
                Id = "LoadGroupRadio()",
                Text = LoadGroupRadio()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources:Account,Account1154",
                Text = GetGlobalResourceObject("Account", "Account1154")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources:Account,Account1157",
                Text = GetGlobalResourceObject("Account", "Account1157")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources:Account,Account1158",
                Text = GetGlobalResourceObject("Account", "Account1158")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources:Account,Account1156",
                Text = GetGlobalResourceObject("Account", "Account1156")
            });

            // The print template module label uses a named resource key rather than a numbered
            // one.
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources:Account,PrintTempImportModule",
                Text =
                    GetGlobalResourceObject("Account", "PrintTempImportModule")
            });
            // The base handler runs after all results are added.
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Builds the HTML radio list of export categories from listGroup and leaves out categories
        /// that the account or the user's permissions would leave empty. Each permission helper
        /// removes unauthorized templates from a freshly fetched list and returns the count left,
        /// so zero hides the category. The radio whose GroupName equals group, ignoring case, is
        /// rendered checked.
        /// </summary>
        protected string LoadGroupRadio()
        {
            // Each option counts as on only when its Value is exactly "1"; any other value, such
            // as "0", is off. Value is read directly, so each lookup must return an object. Of
            // these four, only PS and stdIERP are read below.
            bool PS = accountOptionService.GetAccountInfo("PS").Value.Equals("1");
            bool stdIERP = accountOptionService.GetAccountInfo("StdIERP").Value.Equals("1");
            bool stdAccount = accountOptionService.GetAccountInfo("StdAccount").Value.Equals("1");
            bool Ledger = accountOptionService.GetAccountInfo("Ledger").Value.Equals("1");
            // visible is true only when the user's IdMarketingOrgan renders as "1", ignoring case.
            // LoadData repeats the same test to hide templates.
            UserDTO user = (ServiceFactory.getService() as IUserService).GetCurrentUser();
            bool visible = false;
            if (user.IdMarketingOrgan.ToString().ToLower().Equals("1"))
            {
                visible = true;
            }
            StringBuilder sb = new StringBuilder();
            foreach (var gp in listGroup)
            {
                bool isCheked = group.Equals(gp.GroupName, StringComparison.CurrentCultureIgnoreCase);

                // Example: StdIERP=1, PS=0 and a user whose IdMarketingOrgan is 1 keeps the Price
                // category. The same account with any other user skips it.
                if (gp.GroupName.Equals("Price", StringComparison.OrdinalIgnoreCase))
                {
                    //价格本仅标准开票存在，如果帐套是非标准的(PS和StdIERP都为false)则不需要展示价格本相关数据
                    if (!((stdIERP || PS) && visible))
                    {
                        continue;
                    }
                }
                if (gp.GroupName.Equals("Voucher", StringComparison.OrdinalIgnoreCase))
                {
                    // The list fetched here is used only for the count; LoadData fetches and
                    // filters it again when the grid is bound.
                    IList<TemplateDTO> tempVouchers = dts.GetTemplateDtosByGroupName("Voucher", DTSTypeEnum.Export);
                    if (ExportVoucherFunctionAuth(tempVouchers) == 0)
                    {
                        //一张有权限的单据模版都没有，则不展示该导出分类
                        continue;
                    }
                }
                if (gp.GroupName.Equals("PrintTemp", StringComparison.OrdinalIgnoreCase))
                {
                    // Print templates come back as a DataTable, so they are filtered with
                    // ExportTempFunctionAuth on the Read privilege.
                    DataTable tempImport = dts.GetPrintGetTemplate();
                    if (ExportTempFunctionAuth(tempImport, "Read") == 0)
                    {
                        //一张有权限的打印模版都没有，则不展示该导出分类
                        continue;
                    }
                }
                if (gp.GroupName.Equals("Beginning", StringComparison.OrdinalIgnoreCase))
                {
                    IList<TemplateDTO> tempImport = dts.GetTemplateDtosByGroupName("Beginning", DTSTypeEnum.Export);
                    if (ExportBeginningFunctionAuth(tempImport) == 0)
                    {
                        //一张有权限的期初档案模版都没有，则不展示该导出分类
                        continue;
                    }
                }
                if (gp.GroupName.Equals("BaseRecord", StringComparison.OrdinalIgnoreCase))
                {
                    IList<TemplateDTO> tempImport = dts.GetTemplateDtosByGroupName("BaseRecord", DTSTypeEnum.Export);
                    if (ExportBaseRecordFunctionAuth(tempImport) == 0)
                    {
                        //一张有权限的基本档案模版都没有，则不展示该导出分类
                        continue;
                    }
                }
                // Price can reach this check only after passing the account and marketing-organ
                // test above.
                if (gp.GroupName.Equals("Price", StringComparison.OrdinalIgnoreCase))
                {
                    IList<TemplateDTO> templates = dts.GetTemplateDtosByGroupName("Price", DTSTypeEnum.Export);
                    if (ExportPriceFunctionAuth(templates) == 0)
                    {
                        //一张有权限的价格本模版都没有，则不展示该导出分类
                        continue;
                    }
                }
                // {0} is the visible title. {1} is the group name, used in the element id (rbtn
                // plus the name), in value and in the ClickRadio argument. {2} is the checked
                // attribute or empty. Example: group Voucher gives id rbtnVoucher.
                sb.AppendFormat(
                    "<label style='margin-right:10px;'><input id=\"rbtn{1}\" type=\"radio\" name=\"Import\" value=\"rbtn{1}\" onfocus=\"ClickRadio(this, '{1}')\" ondblclick=\"return false;\" {2}/>{0}</label>",
                    gp.GroupTitle, gp.GroupName, isCheked ? " checked='checked'" : "");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads the franchise account option with an empty first argument, and returns true only
        /// when the value is exactly "1". LoadData uses it to keep the Store template for users
        /// outside the marketing organ.
        /// </summary>
        private bool IsDisplayStore()
        {
            string APP_Lanmeria_Franchise = accountOptionService.GetAccountInfo("", "APP_Lanmeria_Franchise").Value;
            if (APP_Lanmeria_Franchise == "1")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Binds ExportDataGrid to the export templates of the current group. It fetches the
        /// group's Export templates, removes those the user may not read, and for
        /// non-marketing-organ users removes fixed names. BaseRecord also gets user-defined article
        /// dictionaries; EnumRecord gets user-added and free-item enums. Page_Load calls it on the
        /// first request, and ExecExport calls it again after a template fails.
        /// </summary>
        private void LoadData()
        {
            // Uses the same marketing-organ test as LoadGroupRadio. The user is fetched again here
            // because the two methods run at different stages.
            UserDTO user = (ServiceFactory.getService() as IUserService).GetCurrentUser();
            bool visible = false;
            if (user.IdMarketingOrgan.ToString().ToLower().Equals("1"))
            {
                visible = true;
            }
            // Starts empty, so a group matching none of the branches binds an empty list to the
            // grid.
            IList<TemplateDTO> templates = new List<TemplateDTO>();
            if (group.Equals("BaseRecord", StringComparison.CurrentCultureIgnoreCase))
            {
                templates = dts.GetTemplateDtosByGroupName("BaseRecord", DTSTypeEnum.Export);
                if (!visible)
                {
                    // Names hidden from users outside the marketing organ. Matching is exact and
                    // case-sensitive on TemplateDTO.Name.
                    HashSet<string> hs = new HashSet<string>();
                    hs.Add("AssetProp");
                    hs.Add("AssetClassTemplate");
                    hs.Add("PositionDTO");
                    hs.Add("BizUsageDTO");
                    hs.Add("IncDecWay");
                    hs.Add("HandleReason");
                    hs.Add("DocType");
                    hs.Add("DocImportExport");
                    hs.Add("CommonSummaryClass");
                    hs.Add("CommonSummary");
                    hs.Add("CashFlowItemClass");
                    hs.Add("CashFlowItem");
                    hs.Add("ProcessTeam");
                    hs.Add("Process");
                    hs.Add("Routing");
                    hs.Add("Equipment");
                    hs.Add("WorkCenterClass");
                    hs.Add("WorkCenter");
                    hs.Add("UnqualifiedReason");
                    // Store joins the hidden set only when the franchise option is off.
                    if (IsDisplayStore() is false)
                    {
                        hs.Add("Store");
                    }
                    // Walking backwards lets Remove drop entries without shifting indexes still to
                    // be visited. The <Name>_ExportCondition session entry of each hidden template
                    // is cleared too.
                    for (int i = templates.Count - 1; i >= 0; i--)
                    {
                        if (hs.Contains(templates[i].Name))
                        {
                            string key = templates[i].Name + "_ExportCondition";
                            TPContext.Current.Session.Remove(key);
                            templates.Remove(templates[i]);
                        }
                    }
                }

                // For these users, this clears the <Name>_ExportCondition session entry of every
                // remaining template and removes only MarketingOrganDTO from the list.
                if (!visible)
                {
                    for (int i = templates.Count - 1; i >= 0; i--)
                    {
                        string key = templates[i].Name + "_ExportCondition";
                        TPContext.Current.Session.Remove(key);
                        if (templates[i].Name.Equals("MarketingOrganDTO"))
                        {
                            templates.Remove(templates[i]);
                        }
                    }
                }

                //在此处新增自订字段字典项的数据到消息模板数据
                AddArticleDict(ref templates);
                // The returned count is not needed here. The call removes, in place, templates
                // whose MenuCode the user cannot read, including the dictionary entries just added
                // if they carry one.
                ExportBaseRecordFunctionAuth(templates);
                // The stopped-data checkbox is shown only for BaseRecord and EnumRecord.
                CheckBoxStop.Visible = true;
            }
            else if (group.Equals("EnumRecord", StringComparison.CurrentCultureIgnoreCase))
            {
                templates = dts.GetTemplateDtosByGroupName("EnumRecord", DTSTypeEnum.Export);
                // Appends the enum lists and prefixes every name with EnumRecord_; no permission
                // check runs for this group.
                AddEnum(ref templates);
                CheckBoxStop.Visible = true;
            }
            else if (group.Equals("Beginning", StringComparison.CurrentCultureIgnoreCase))
            {
                templates = dts.GetTemplateDtosByGroupName("Beginning", DTSTypeEnum.Export);
                // Here authorization runs before the marketing-organ filter, the reverse of
                // BaseRecord. Both steps only remove entries, so the final set is the same.
                ExportBeginningFunctionAuth(templates);
                CheckBoxStop.Visible = false;
                if (!visible)
                {
                    // Users outside the marketing organ lose these two beginning-balance
                    // templates, matched exactly.
                    var ignoreNames = new HashSet<string>() { "AMAssetBeginningVoucher", "CashFlowPeriodBegin"};
                    for (int i = templates.Count - 1; i >= 0; i--)
                    {
                        if (ignoreNames.Contains(templates[i].Name))
                        {
                            templates.Remove(templates[i]);
                        }
                    }
                }
               
            }
            else if (group.Equals("Price", StringComparison.CurrentCultureIgnoreCase))
            {
                templates = dts.GetTemplateDtosByGroupName("Price", DTSTypeEnum.Export);
                ExportPriceFunctionAuth(templates);
                CheckBoxStop.Visible = false;
            }
            else if (group.Equals("Voucher", StringComparison.CurrentCultureIgnoreCase))
            {
                templates = dts.GetTemplateDtosByGroupName("Voucher", DTSTypeEnum.Export);
                ExportVoucherFunctionAuth(templates);
                CheckBoxStop.Visible = false;
            }
            else if (group.Equals("PrintTemp", StringComparison.CurrentCultureIgnoreCase))
            {
                // Rows without an authorized Read privilege are removed first. A refWhere column
                // then receives the ID of the print template that GetTemplatesByName finds for
                // each row's Name.
                DataTable tempImport = dts.GetPrintGetTemplate();
                ExportTempFunctionAuth(tempImport, "Read");
                CheckBoxStop.Visible = false;
                //增加部分提示
                PrintTips.Visible = true;
                PrintTips.Text = ResourceHelper.GetResourceValue("Voucher", "ExportPrintTempTips");
                tempImport.Columns.Add(new DataColumn("refWhere"));
                foreach (DataRow row in tempImport.Rows)
                {
                    string whereStr =
                        (ServiceFactory.getService() as IPrintService).GetTemplatesByName(row["Name"].ToString()).ID.ToString();
                    row["refWhere"] = whereStr;
                }
                // Serialized to a JSON string of the table, unlike the other groups, which bind
                // the template list itself.
                ExportDataGrid.DataSource = JsonConvert.SerializeObject(tempImport);
                ExportDataGrid.DataBind();
            }
            // PrintTemp is excluded because it bound its own data source above.
            if (!group.Equals("PrintTemp", StringComparison.CurrentCultureIgnoreCase))
            {
                ExportDataGrid.DataSource = templates;
                ExportDataGrid.DataBind();
            }

        }

        /// <summary>
        /// 导出营销单据的权限校验
        /// </summary>
        private int ExportVoucherFunctionAuth(IList<TemplateDTO> templates)
        {
            // Removes, in place, every voucher template the user cannot read and returns how many
            // are left. DocImportExport and the four AM voucher names are checked against fixed
            // menu codes. Other templates are checked against the voucher type code looked up by
            // template name, and SA04 also passes with SA17. Names with no voucher type are kept.
            UserDTO userDTO = (ServiceFactory.getService() as IUserService).GetCurrentUser();
            IHoldFunctionAuthService funcauth = ServiceFactory.getService() as IHoldFunctionAuthService;
            // Iterates from the end so that Remove does not shift indexes still to be checked.
            for (int i = templates.Count - 1; i >= 0; i--)
            {
                bool hasAuth = false;
                if (templates[i].Name.Equals("DocImportExport"))
                {
                    hasAuth = funcauth.IsHasAuth(userDTO.ID.ToString(), "GL0101", "Read");
                }
                else if (templates[i].Name.Equals("AMAssetVoucherDepr")
                         || templates[i].Name.Equals("AMAssetVoucherAmor")
                         || templates[i].Name.Equals("AMAssetVoucherMC")
                         || templates[i].Name.Equals("AMAssetVoucherSim"))
                {
                    hasAuth = funcauth.IsHasAuth(userDTO.ID.ToString(), "AM1020", "Read");
                }
                else
                {
                    #region 取单据的菜单,采购委托单特殊处理

                    string voucherType = GetVoucherTypeByVoucherName(templates[i].Name);
                    if (!string.IsNullOrEmpty(voucherType))
                    {
                        // Lowering both sides makes the comparison case-insensitive, so sa04 also
                        // matches.
                        if (voucherType.ToLower() == "SA04".ToLower())
                        {
                            hasAuth = funcauth.IsHasAuth(userDTO.ID.ToString(), "SA04", "Read") ||
                                   funcauth.IsHasAuth(userDTO.ID.ToString(), "SA17", "Read");
                        }
                        else
                        {
                            hasAuth = funcauth.IsHasAuth(userDTO.ID.ToString(), voucherType, "Read");
                        }
                    }
                    else
                    {
                        // No voucher type row for the name means no menu to check, so the template
                        // stays.
                        hasAuth = true;
                    }

                    #endregion
                }

                if (!hasAuth)
                {
                    templates.Remove(templates[i]);
                }
            }
            return templates.Count;
        }

        /// <summary>
        ///  导出基本档案的权限校验函数
        /// </summary>
        private int ExportBaseRecordFunctionAuth(IList<TemplateDTO> templates)
        {
            // Removes, in place, base record templates whose MenuCode the user lacks Read on, and
            // returns the count left. A blank or whitespace MenuCode skips the check and keeps the
            // template.
            UserDTO userDTO = (ServiceFactory.getService() as IUserService).GetCurrentUser();
            IHoldFunctionAuthService funcauth = ServiceFactory.getService() as IHoldFunctionAuthService;
            for (int i = templates.Count - 1; i >= 0; i--)
            {
                if (string.IsNullOrWhiteSpace(templates[i].MenuCode))
                {
                    //菜单编码为空的基本档案模板不做权限校验
                    continue;
                }
                if (!funcauth.IsHasAuth(userDTO.ID.ToString(), templates[i].MenuCode, "Read"))
                {
                    templates.Remove(templates[i]);
                }
            }
            return templates.Count;
        }

        /// <summary>
        ///  导出价格本的权限校验函数
        /// </summary>
        private int ExportPriceFunctionAuth(IList<TemplateDTO> templates)
        {
            // Applies the same MenuCode rule as ExportBaseRecordFunctionAuth to price book
            // templates and returns the count left after removal.
            UserDTO userDTO = (ServiceFactory.getService() as IUserService).GetCurrentUser();
            IHoldFunctionAuthService funcauth = ServiceFactory.getService() as IHoldFunctionAuthService;
            for (int i = templates.Count - 1; i >= 0; i--)
            {
                if (string.IsNullOrWhiteSpace(templates[i].MenuCode))
                {
                    //菜单编码为空的价格本模板不做权限校验
                    continue;
                }
                if (!funcauth.IsHasAuth(userDTO.ID.ToString(), templates[i].MenuCode, "Read"))
                {
                    templates.Remove(templates[i]);
                }
            }
            return templates.Count;
        }

        /// <summary>
        ///  导出基初期初档案施权限校验函数     这里还是使用硬编码权限
        /// </summary>
        private int ExportBeginningFunctionAuth(IList<TemplateDTO> templates)
        {
            // Maps named beginning-balance templates to fixed menu codes and falls back to the
            // voucher type of the template name. Templates with neither are kept. Removal is in
            // place and the remaining count is returned. Names match exactly and case-sensitively,
            // so cashAccountPeriodBeginning must start in lower case.
            IHoldFunctionAuthService funcauth = ServiceFactory.getService() as IHoldFunctionAuthService;
            UserDTO userDTO = (ServiceFactory.getService() as IUserService).GetCurrentUser();
            for (int i = templates.Count - 1; i >= 0; i--)
            {
                bool isHasAuth = false;
                if (templates[i].Name.Equals("AMAssetBeginningVoucherDepr")
                    || templates[i].Name.Equals("AMAssetBeginningVoucherAmor")
                    || templates[i].Name.Equals("AMAssetBeginningVoucherMC")
                    || templates[i].Name.Equals("AMAssetBeginningVoucherSim"))
                {
                    isHasAuth = funcauth.IsHasAuth(userDTO.ID.ToString(), "AM1020", "Read");
                }
                else if (templates[i].Name.Equals("AccountAuxPeriodBeginDetail") ||
                         templates[i].Name.Equals("AccountAuxPeriodBegin") ||
                         templates[i].Name.Equals("AccountPeriodBegin"))
                {
                    isHasAuth = funcauth.IsHasAuth(userDTO.ID.ToString(), "SYS09102", "Read");
                }
                else if (templates[i].Name.Equals("PeriodBeginNoArrival") )
                {
                    isHasAuth = funcauth.IsHasAuth(userDTO.ID.ToString(), "SYS0914", "Read");
                }
                else if (templates[i].Name.Equals("ArapOriginalAmount"))
                {
                    isHasAuth = funcauth.IsHasAuth(userDTO.ID.ToString(), "SYS0912", "Read");
                }
                else if (templates[i].Name.Equals("CashFlowPeriodBegin"))
                {
                    isHasAuth = funcauth.IsHasAuth(userDTO.ID.ToString(), "SYS09104", "Read");
                }
                else if (templates[i].Name.Equals("cashAccountPeriodBeginning"))
                {
                    isHasAuth = funcauth.IsHasAuth(userDTO.ID.ToString(), "SYS0913", "Read");
                }
                else if (templates[i].Name.Equals("PeriodStartOfStock"))
                {
                    isHasAuth = funcauth.IsHasAuth(userDTO.ID.ToString(), "SYS0911", "Read");
                }
                else
                {
                    // The same fallback as in ExportVoucherFunctionAuth, without the SA04
                    // alternative.
                    string voucherType = GetVoucherTypeByVoucherName(templates[i].Name);
                    if (!string.IsNullOrEmpty(voucherType))
                    {
                        isHasAuth = funcauth.IsHasAuth(userDTO.ID.ToString(), voucherType, "Read");
                    }
                    else
                    {
                        isHasAuth = true;
                    }
                }
                if (!isHasAuth)
                {
                    templates.Remove(templates[i]);
                }
            }
            return templates.Count;
        }

        /// <summary>
        ///  导出打印模板的权限校验
        /// </summary>
        private int ExportTempFunctionAuth(DataTable tempImport, string privilegeName)
        {
            //如果是打印模板则根据用户权限情况显示要导出的模板
            UserDTO userDTO = (ServiceFactory.getService() as IUserService).GetCurrentUser();
            // Gathers every row's code in upper case and asks the permission service for all of
            // them in one call.
            IList<String> list = new List<String>();
            foreach (DataRow row in tempImport.Rows)
            {
                list.Add(row["code"].ToString().ToUpper());
            }
            UFTable tempUFTable =
                (ServiceFactory.getService() as IHoldFunctionAuthService).GetFunctionAuthInfo(
                    userDTO.ID.ToString(), list);
            // Removes, walking backwards, each row that has no permission row with its code, the
            // given privilege and AuthState 1. The caller's table is changed in place, and the
            // remaining row count is returned. DataTable.Select compares strings without case by
            // default, so the upper-cased lookup still matches.
            for (int i = tempImport.Rows.Count - 1; i >= 0; i--)
            {
                string code = tempImport.Rows[i]["code"].ToString();
                if (tempUFTable.DataTable.Select(" menucode='" + code + "' and privilegeName='" + privilegeName + "' and AuthState=1 ").Length == 0)
                {
                    tempImport.Rows.RemoveAt(i);
                }
            }
            return tempImport.Rows.Count;
        }

        /// <summary>
        /// Returns the Code of the first voucher type whose VoucherName equals the given name. It
        /// returns an empty string when none is found or Code is null.
        /// </summary>
        private string GetVoucherTypeByVoucherName(string voucherName)
        {
            IVoucherTypeService voucherService = ServiceFactory.getService() as IVoucherTypeService;
            int totals;
            // Single quotes are doubled before the name goes into the filter text: O'X becomes
            // O''X. A null name becomes empty.
            string safeVoucherName = (voucherName ?? string.Empty).Replace("'", "''");
            VoucherTypeDTO temp = voucherService.FindFirst(out totals, new VoucherTypeDTO(), " VoucherName='" + safeVoucherName + "'", 0);
            if (temp != null && temp.Code != null)
            {
                return temp.Code;
            }
            return string.Empty;
        }

        /// <summary>
        ///  在基本档案中增加自订字段字典项
        /// </summary>
        private void AddArticleDict(ref IList<TemplateDTO> templates)
        {
            // Appends one template per new user-defined article dictionary, with DisposalType 6
            // and the dictionary's ID, Name and Title. A null or empty result adds nothing.
            IUserDefineArticleIOService aIOService = ServiceFactory.getService() as IUserDefineArticleIOService;
            IList<UserDefineArticleDictDTO> articles = aIOService.GetNewArticleDict();
            if (articles != null && articles.Count > 0)
            {
                foreach (UserDefineArticleDictDTO row in articles)
                {
                    TemplateDTO template = new TemplateDTO();
                    template.VoucherInfoID = row.ID.ToString();
                    template.Name = row.Name;
                    template.Title = row.Title;
                    // ExecExport passes DisposalType, through ButtOk_Click, to
                    // TypeTransfer.GetTypebyNum, which picks the import/export service.
                    template.DisposalType = 6;
                    templates.Add(template);
                }
            }
        }

        /// <summary>
        /// 在基本档案中增加枚举项查找
        /// </summary>
        private void AddEnum(ref IList<TemplateDTO> templates)
        {
            // Appends user-added enums and free-item enums as templates with DisposalType 4.
            IEnumService enumService = ServiceFactory.getService() as IEnumService;
            DataTable UserAddEnumList = enumService.GetUserAddEnumList();
            // Each source is skipped when it returns null or no rows, so either one may be
            // missing.
            if (UserAddEnumList != null && UserAddEnumList.Rows.Count > 0)
            {
                foreach (DataRow row in UserAddEnumList.Rows)
                {
                    TemplateDTO template = new TemplateDTO();
                    template.VoucherInfoID = row["ID"].ToString();
                    template.Name = row["Name"].ToString();
                    template.Title = row["Title"].ToString();
                    template.DisposalType = 4;
                    templates.Add(template);
                }
            }
            DataTable freeItemEnumlist = enumService.GetFreeItemEnumList();
            if (freeItemEnumlist != null && freeItemEnumlist.Rows.Count > 0)
            {
                foreach (DataRow row in freeItemEnumlist.Rows)
                {
                    TemplateDTO template = new TemplateDTO();
                    template.VoucherInfoID = row["ID"].ToString();
                    template.Name = row["Name"].ToString();
                    template.Title = row["Title"].ToString();
                    template.DisposalType = 4;
                    templates.Add(template);
                }
            }
            // Every name in the list gets the EnumRecord_ prefix, including those LoadData fetched
            // before this call. Example: Color becomes EnumRecord_Color.
            for (int i = 0; i < templates.Count; i++)
            {
                templates[i].Name = "EnumRecord_" + templates[i].Name;
            }
        }

        /// <summary>
        /// Sets per-request state used by the later stages: group, groupurl, listGroup and path. It
        /// registers client resources and the Ajax type, and on the first request loads the grid.
        /// </summary>
        protected void Page_Load(Object sender, EventArgs e)
        {
            // An empty group value falls back to BaseRecord, matching the field's initial value.
            group = HttpGetter.GetString("group");
            if (string.IsNullOrEmpty(group))
            {
                group = "BaseRecord";
            }
            groupurl = Request.Path;
            // Copies every query key except group into groupurl, with ? before the first pair and
            // & before the rest. Values are read back through HttpGetter.GetString. A null key,
            // which comes from a value given without a name, passes the check.
            foreach (string str in Request.QueryString.AllKeys)
            {
                if (str == null || !str.Equals("group", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (groupurl.IndexOf("?") == -1)
                    {
                        groupurl += "?";
                    }
                    else
                    {
                        groupurl += "&";
                    }

                    groupurl = groupurl + str + "=" + HttpGetter.GetString(str);
                }
            }
            // Must run before Page_LoadComplete, which iterates listGroup to build the radios.
            listGroup = dts.GetTemplateGroup() as List<TemplateGroupDTO>;
            string[] strJSResource = {"Account"};
            this.RegisterJSResource(strJSResource);
            Utility_RWS.RegisterTypeForAjax(typeof (SYSExportData));
            // Same folder rule as ButtOk_Click and ExportDataMethod: the site root plus
            // \Templates.
            path = Request.MapPath("~") + "\\Templates";
            // A negative Expires marks the response as already expired, so the browser does not
            // reuse a cached copy.
            Response.Expires = -1;

            // The template grid is loaded only on the first request; ExecExport reloads it after a
            // template fails.
            if (!IsPostBack)
            {
                ButtCancel.Attributes["onclick"] = "CancelWin(); return false;window.close();return false;";
                LoadData();
            }
            // SYS9103 is also the code written to the operation log when an export succeeds.
            MenuCode = "SYS9103";
            RequestUrl = Request.RawUrl;
            // The startup script hides the dataload element when it is shown as block.
            string scriptString = "if(document.getElementById('dataload').style.display == 'block')" +
                                  "document.getElementById('dataload').style.display = 'none';";
            ClientScript.RegisterStartupScript(GetType(), "dataload", scriptString,true);
        }

        /// <summary>
        /// Polled by the client. It returns the HasClick value for this session once and then
        /// clears it. The value is "true" after ButtOk_Click starts an export and "false" after
        /// GetExportResult delivers a result. It returns empty when nothing is stored, and the
        /// message text on error.
        /// </summary>
        [AjaxMethod]
        public string GetImportStatus()
        {
            try
            {
                string sid = HttpContext.Current.Session.SessionID;

                object obj_huv = GetCache(GetCacheKey(sid), "HasClick");
                if (obj_huv != null)
                {
                    RemoveCache(GetCacheKey(sid), "HasClick");
                    return obj_huv.ToString();
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Keys all per-session cache entries: session abc gives exportData_abc.
        /// </summary>
        public string GetCacheKey(string sid)
        {
            return _cacheDataKey + "_" + sid;
        }

        /// <summary>
        /// Returns ExecExport's result script once. SetExportResult caches it under ExportResult
        /// when the background work ends; this call removes it and sets HasClick to "false". Empty
        /// means the export is still running or the result was already taken.
        /// </summary>
        [AjaxMethod]
        public string GetExportResult()
        {
            try
            {
                string sid = TPContext.Current.User.SessionID;
                object obj_huv = GetCache(GetCacheKey(sid), "ExportResult");
                if (obj_huv != null)
                {
                    RemoveCache(GetCacheKey(sid), "ExportResult");
                    SetCache( GetCacheKey(sid), "HasClick", "false");
                    return obj_huv.ToString();
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 单据导入中刷新当前任务时间，防止后台导入数据时间长时前台锁被占用
        /// </summary>
        [AjaxMethod]
        public void RefreshTaskTime()
        {
            try
            {
                // Reads the account number, user ID and version type of the current user and
                // renews its task time in the mutex service. Any failure, including a user that is
                // not a UserInfo, is logged as a warning and not rethrown.
                UserInfo user = TPContext.Current.User as UserInfo;

                string accountNum = user.AccountNum;
                string userId = user.UserID;
                VersionTypeEnum versionType = user.VersionType;

                (ServiceFactory.getService() as IMutex).RefreshTaskTime(accountNum, userId, versionType);
            }
            catch (Exception ex)
            {
                logSrv.Warn("导出时RefreshTaskTime()" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Exports a single template synchronously. It decodes the Base64 condition, fetches all
        /// matching DTOs, writes one Excel file and zips it under path. It caches ExportFileName
        /// and OperateLogs for this session and returns "true". On failure it returns the message
        /// with quotes and line breaks removed.
        /// </summary>
        [AjaxMethod]
        public string ExportDataMethod(string voucherName, string searchSql, string dispType, bool isContainStop)
        {
            searchSql = RequestInterceptor.Base64Decode(searchSql);
            ArrayList files = new ArrayList();
            IList<OperateLogs> logs = new List<OperateLogs>();
            string tmpVoucherName = voucherName;
            bool isExportStoped = isContainStop;
            // 1=1 stands for no filter when searchSql is empty.
            string condition = "1=1";
            if (!string.IsNullOrEmpty(searchSql))
            {
                condition = searchSql;
            }
            // The check and its ArgumentException sit before the try, so a rejected condition
            // reaches the Ajax caller as an exception instead of a returned message.
            if (!SM.Privilege.RefPage.GridRefPage.IsEnclosedCondition(condition))
            {
                throw new ArgumentException("searchSql");
            }
            OperateLogs oLogs = new OperateLogs();
            try
            {
                IList dtoWithIDs = GetDTOs(ref oLogs, null, tmpVoucherName, condition, isExportStoped);

                // dispType defaults to 1 when empty. A non-numeric value makes int.Parse throw,
                // and the catch turns that into the returned message.
                VoucherType type = TypeTransfer.GetTypebyNum(!string.IsNullOrEmpty(dispType) ? int.Parse(dispType) : 1);
                ImportAndExport importAndExport = ImportExportFactory.GetImportExportService(type, tmpVoucherName);
                var meta = new ImportExportService().GetDetaMeta(tmpVoucherName, type);
                // With no metadata, no file is written and no log is added, but the rest of the
                // method still runs.
                if (meta != null)
                {
                    object titleObj = meta.GetFieldValue("Title");
                    if (titleObj != null)
                    {
                        oLogs.Title = titleObj.ToString();
                    }
                    string filePath = importAndExport.TransferDTOToExcel(meta, dtoWithIDs, type);
                    logs.Add(oLogs);
                    if (filePath != "")
                    {
                        files.Add(filePath);
                    }
                }
                //判断导出路径是否存在
                if (string.IsNullOrEmpty(path))
                {
                    path = Server.MapPath("~") + "\\Templates";
                }
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                // Ticks make the name distinct for each call; the zip is written directly and is
                // not renamed by BuildFileName.
                string strZipName = System.DateTime.Now.Ticks + "_" +
                                    ResourceHelper.GetResourceValue("Account", "Account1148");
                string fileSave = path + "\\" + strZipName + ".zip";
                if (files.Count > 0)
                {
                    BuildFileName(files, path, fileSave);
                }
                string sid = HttpContext.Current.Session.SessionID;
                SetCache(GetCacheKey(sid), "OperateLogs", logs);
                SetCache(GetCacheKey(sid), "ExportFileName", strZipName + ".zip");
                //执行成功
                oprtLog.AddLog(BringType.OpenUI, "SYS", "SYS9103", ResourceHelper.GetResourceValue("Account", "Account1148"),
                    Ufida.T.EAP.CommonDTO.Status.OK, "", "");
                return "true";
            }
            catch (Exception e)
            {
                // The partly filled log is added, though the local list is not cached on this
                // path.
                logs.Add(oLogs);
                return
                    e.Message.Replace("'", "")
                        .Replace("\"", "")
                        .Replace("\r", "")
                        .Replace("\n", "");
            }
        }


        /// <summary>
        /// Background worker started by ButtOk_Click. For each selected template it decodes the
        /// condition, adds workflow data-permission filtering when the name maps to a voucher type,
        /// and writes Excel or print template files. It zips all the files, caches the logs and zip
        /// name under the session ID from args, and returns client script that opens the log dialog
        /// or shows an alert. SetExportResult caches that script.
        /// </summary>
        private string ExecExport(List<string> txtList, List<string> templateNames, List<string> templateTitles, bool isExportStopped, List<int> DisposalTypeList, object[] args)
        {

            string function = String.Empty;
            string curSession = String.Empty;
            try
            {
                ArrayList files = new ArrayList();
                IList<OperateLogs> logs = new List<OperateLogs>();
                string filePath = string.Empty;
                // args carries the session ID and the request's HttpContext. Setting the context
                // on this thread makes HttpContext.Current usable by the services called below,
                // and the ID is also stored in the logical call context. Without two items,
                // curSession stays empty and the key becomes exportData_.
                if (args.Length == 2)
                {
                    curSession = args[0].ToString();
                    //给当前线程设置线程共用数据存储插槽
                    CallContext.SetData("c_u_i_d", args[0].ToString());
                    HttpContext.Current = args[1] as HttpContext;

                }
                // The lists are parallel: index m of each describes the same grid row, as built by
                // ButtOk_Click.
                for (int m = 0; m < txtList.Count; m++)
                {
                    string templateName = templateNames[m];
                    string templateTitle = templateTitles[m];
                    //前段传送转码
                    function = txtList[m];
                    string condition = "1=1";
                    // The text is Base64-decoded with the system default encoding and then
                    // URL-decoded. An empty or whitespace value means 1=1.
                    if (function != null && function.Trim().Length > 0)
                    {
                        byte[] outputb = Convert.FromBase64String(function);
                        condition = HttpUtility.UrlDecode(System.Text.Encoding.Default.GetString(outputb));
                    }
                    // This throw is outside the per-template try, so the outer catch ends the
                    // whole run with an alert, and no zip or logs are cached.
                    if (!SM.Privilege.RefPage.GridRefPage.IsEnclosedCondition(condition))
                    {
                        throw new ArgumentException("TbHidSqlValue");
                    }
                    //添加流程控制
                    string voucherType = GetVoucherTypeByVoucherName(templateName);
                    var findSrv = ServiceFactory.getService() as IFindDataService;
                    // Only templates that map to a voucher type get the workflow-based condition.
                    if (!string.IsNullOrEmpty(voucherType))
                    {
                        //根据单据类型封装进让数据权限
                        condition = findSrv.GetWhereSQLByWF(condition,voucherType);
                    }
                    // Each template gets its own log object, which is added to logs on success and
                    // on failure.
                    OperateLogs olog = new OperateLogs();
                    try
                    {
                        // Print templates are exported by title. A 1=1 filter is replaced by a
                        // comma-joined list of every print template ID for this name: IDs 3 and 7
                        // give "3,7". Any other condition is passed as it is.
                        if (group.Equals("PrintTemp", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //打印模板单独处理
                            Dictionary<string, string> dicTemplates = new Dictionary<string, string>();
                            string where = String.Empty;
                            if (condition.Trim() == "1=1")
                            {
                                where = "";
                            }
                            else
                            {
                                where = condition;
                            }
                            IDTS dtsSrv = ServiceFactory.getService() as IDTS;
                            if (string.IsNullOrWhiteSpace(where))
                            {
                                //如果where条件为空,则需要传入所有的模板ID
                                DataTable dataTable = dtsSrv.GetVoucherAllUserPrintTemplate(templateName);
                                foreach (DataRow dr in dataTable.Rows)
                                {
                                    if (string.IsNullOrWhiteSpace(where))
                                    {
                                        where += dr["id"].ToString();
                                    }
                                    else
                                    {
                                        where += "," + dr["id"].ToString();
                                    }
                                }
                            }
                            dicTemplates.Add(templateTitle, where);
                            var files1 = dtsSrv.ExportPrintTemplates(ref olog, dicTemplates, path);
                            foreach (string print in files1)
                            {
                                files.Add(print);
                            }
                            olog.Title = templateTitle;
                            olog.VoucherName = templateName;
                            logs.Add(olog);
                        }
                        else
                        {
                            // DisposalTypeList[m] is -1 when ButtOk_Click could not convert the
                            // row's value.
                            VoucherType type = TypeTransfer.GetTypebyNum(DisposalTypeList[m]);
                            ImportAndExport importAndExport = ImportExportFactory.GetImportExportService(type, templateName);
                            var exportService = new ImportExportService();
                            var meta = exportService.GetDetaMeta(templateName, type);
                            // The number of batches to export. -1 means a single call for all
                            // rows, and 0 is raised to one batch below.
                            int exportTimes = exportService.ExportTimes(templateName, condition, isExportStopped);
                            //如果BOM是单表存储，不需要分批导出，修改为-1统一导出
                            if (type == VoucherType.BOM && !bool.Parse(accountOptionService.GetAccValue(typeof(bool), "BOMExportInBatch").ToString()))
                            {
                                exportTimes = -1;
                            }
                            if (exportTimes == -1)
                            {
                                // A single fetch passes the metadata to GetDTOs; the batched fetch
                                // below does not.
                                IList dtoWithIDs = GetDTOs(ref olog, meta, templateName, condition, isExportStopped);
                                if (meta != null)
                                {
                                    object titleObj = meta.GetFieldValue("Title");
                                    if (titleObj != null)
                                    {
                                        olog.Title = titleObj.ToString();
                                    }
                                    string filePath1 = importAndExport.TransferDTOToExcel(meta, dtoWithIDs, type);
                                    logs.Add(olog);
                                    if (filePath1 != "")
                                    {
                                        files.Add(filePath1);
                                    }
                                }
                            }
                            else
                            {
                                // Each batch i is fetched and written separately, and its
                                // SucceedCount is added to the total. The DTO list is then dropped
                                // and a collection forced before the next batch to release memory.
                                // Example: 3 batches yield up to three Excel files.
                                int succeedCount = 0;
                                var excelFileNames = new List<string>();
                                exportTimes = (exportTimes == 0) ? 1 : exportTimes;
                                for (int i = 0; i < exportTimes; i++)
                                {
                                    IList dtoWithIDs = GetDTOs(ref olog, meta, templateName, condition, isExportStopped, i);
                                    if (meta != null)
                                    {
                                        object titleObj = meta.GetFieldValue("Title");
                                        if (titleObj != null)
                                        {
                                            olog.Title = titleObj.ToString();
                                        }
                                        string filePath2 = importAndExport.TransferDTOToExcel(meta, dtoWithIDs, type, i);
                                        succeedCount += olog.SucceedCount;
                                        if (filePath2 != "")
                                        {
                                            excelFileNames.Add(filePath2);
                                        }
                                    }
                                    dtoWithIDs = null;
                                    GC.Collect();
                                }
                                // BOMList batches are merged into one workbook when there are
                                // several, and a single file is used as it is. With none, an empty
                                // name is added, which BuildFileName skips because no such file
                                // exists.
                                if (type == VoucherType.BOMList)
                                {
                                    string excelFile = string.Empty;
                                    if (excelFileNames.Count > 1)
                                    {
                                        excelFile = importAndExport.CombineExcel(meta, excelFileNames);
                                    }
                                    else if (excelFileNames.Count > 0)
                                    {
                                        excelFile = excelFileNames[0];
                                    }
                                    files.Add(excelFile);
                                }
                                else
                                {
                                    if (excelFileNames.Count > 0)
                                    {
                                        files.AddRange(excelFileNames);
                                    }
                                }
                                // Writes the summed batch total back so the log shows all batches
                                // as one count.
                                olog.SucceedCount = succeedCount;
                                logs.Add(olog);
                            }
                        }
                    }
                    catch (Exception error)
                    {
                        logs.Add(olog);
                        LoadData();
                        string msg = error.Message;
                        msg = msg.Replace("'", "")
                            .Replace("\"", "")
                            .Replace("\r", "")
                            .Replace("\n", "");
                        SetCache(GetCacheKey(curSession), "ExportDataExceptionRes",
                           "<script defer='defer'>alert('" +
                           msg
                           + "',5);okclick=function(){return false;}</script>");
                    }
                }
                //判断导出路径是否存在
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                string strZipName = System.DateTime.Now.Ticks + "_" + ResourceHelper.GetResourceValue("Account", "Account1148");
                string fileSave = path + "\\" + strZipName + ".zip";
                if (files.Count > 0)
                {
                    BuildFileName(files, path, fileSave);
                }

                // The same name is cached, so ExportOperateLog.aspx can find the archive and the
                // logs for this session.
                string zipFile = strZipName + ".zip";
                SetCache(GetCacheKey(curSession), "OperateLogs", logs);
                SetCache(GetCacheKey(curSession), "ExportFileName", zipFile);
                // The script hides the top window's befload element and opens
                // ExportOperateLog.aspx with this session ID in a modal dialog. If that throws, it
                // shows the Account1453 alert instead.
                string script = "try{if(top.window.befload)top.window.befload.style.display='none';" +
                                "window.showModalDialog('SM/DTS/ExportOperateLog.aspx?sid=" + curSession + "','" +
                                ResourceHelper.GetResourceValue("Account", "Account1162") +
                                "','dialogWidth:540px; dialogHeight:410px;status:no;help:no;center:yes ', function (val) {if (val) {} });}catch(e){top.window.Talert('" + ResourceHelper.GetResourceValue("Account", "Account1453") + "',5);}";
                //执行成功
                oprtLog.AddLog(BringType.OpenUI, "SYS", "SYS9103", ResourceHelper.GetResourceValue("Account", "Account1148"),
                    Ufida.T.EAP.CommonDTO.Status.OK, "", "");
                // The same variable that held the encoded condition now carries the return script.
                function = script;
            }
            catch (Exception ex)
            {
                // An error outside the per-template handling is logged, and an alert script with
                // its message is returned as the result.
                logSrv.Error(ex.Message);
                logSrv.Error(ex.StackTrace);
                function = "alert('" + ex.Message + "',5);okclick=function(){return false;}";
            }
            return function;
        }

        /// <summary>
        /// Completion callback for BeginInvoke. EndInvoke returns ExecExport's script, or rethrows
        /// its exception, and the wait handle is closed. The script is cached as ExportResult under
        /// the session ID passed as async state. On error nothing is cached, so GetExportResult
        /// keeps returning empty, but the handle is still closed.
        /// </summary>
        private void SetExportResult(IAsyncResult callBack)
        {
            try
            {
                string reuslt = ((callBack as System.Runtime.Remoting.Messaging.AsyncResult).AsyncDelegate as ExecExportHandler).EndInvoke(callBack);
                object state = callBack.AsyncState;
                callBack.AsyncWaitHandle.Close();
                string sid = state.ToString();
                SetCache( GetCacheKey(sid), "ExportResult", reuslt);
            }
            catch (Exception ex)
            {
                logSrv.Error(ex.Message);
                logSrv.Error(ex.StackTrace);
                try
                {
                    callBack.AsyncWaitHandle.Close();
                }
                catch (Exception e)
                {
                    logSrv.Error(e.Message);
                    logSrv.Error(e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Renames the generated files and zips them into fName while holding the ExportReName
        /// lock, so concurrent exports do not rename or zip in the same folder at once. It polls
        /// IsLocked every 10 ms until the lock is free, takes it, and releases it in finally even
        /// when zipping throws.
        /// </summary>
        private void BuildFileName(ArrayList files, string path, string fName)
        {
            IGranuleLockService mutexService = ServiceFactory.getService() as IGranuleLockService;
            bool waitingForLock = true;
            while (waitingForLock)
            {
                string taskGroup = "ExportReName";
                string resOwner = null;
                if (mutexService.IsLocked(taskGroup, ref resOwner))
                {
                    System.Threading.Thread.Sleep(10);
                }
                else
                {
                    waitingForLock = false;
                    mutexService.AddLock(taskGroup, resOwner);
                    try
                    {
                        for (int i = 0; i < files.Count; i++)
                        {
                            string file = files[i].ToString();
                            // Names that do not exist on disk, such as an empty entry, are left as
                            // they are and passed on.
                            if (System.IO.File.Exists(file))
                            {
                                System.IO.FileInfo fInfo = new System.IO.FileInfo(file);
                                // Drops everything up to and including the first underscore:
                                // 123_Inventory.xls becomes Inventory.xls in path. With no
                                // underscore, IndexOf returns -1 and the full name is kept. An
                                // existing file of that name is deleted first.
                                string name = path + "\\" + fInfo.Name.Substring(fInfo.Name.IndexOf("_") + 1);
                                if (System.IO.File.Exists(name))
                                {
                                    System.IO.File.Delete(name);
                                }
                                System.IO.File.Move(file, name);
                                // Stores the new name so that the zip and the cleanup both use the
                                // renamed file.
                                files[i] = name;
                            }
                        }
                        Zip.Utility.ZIPPER zipObj = new Zip.Utility.ZIPPER();
                        zipObj.FolderToZIP = path;
                        zipObj.FileNamesToZIP = files;
                        zipObj.FileNameZipped = fName;
                        zipObj.ZipFiles();
                        // Sources are deleted after zipping. Delete failures are ignored so that
                        // one locked file does not stop the rest.
                        foreach (string tempFile in files)
                        {
                            try
                            {
                                System.IO.File.Delete(tempFile);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        zipObj.Dispose();
                    }
                    finally
                    {
                        mutexService.ReleaseLock(taskGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Records the voucher name in the log and fetches DTOs through the data transfer service.
        /// The default exportTimes of -1 loads every row with the given metadata; any other value
        /// loads that batch index without the metadata.
        /// </summary>
        private IList GetDTOs(ref OperateLogs oLogs, Ufida.T.EAP.Domains.DTO metaData, string voucherName, string condition, bool isExportStopped, int exportTimes = -1)
        {
            oLogs.VoucherName = voucherName;
            IDataTransfer dataService = ImportExportFactory.GetImportExportService();
            //处理库存管理的导出数据,由于库存管理的导出列为存货,查询的条件中包含存货表存在,去掉筛选条件
            if (voucherName.ToLower() == "inventory")
            {
                condition = FilterCondition(condition);
            }
            if (exportTimes == -1)
            {
                return dataService.ExportData(ref oLogs, metaData, voucherName, condition, isExportStopped);
            }
            return dataService.ExportData(ref oLogs, voucherName, condition, isExportStopped, exportTimes);
        }

        /// <summary>
        /// Replaces five exact InventoryDTO flag fragments with 1=1 and leaves the rest of the
        /// condition intact. Example: "A and (InventoryDTO.IsSale='0' or (InventoryDTO.IsSale is
        /// null))" becomes "A and (1=1)". Matching is case-sensitive and includes spacing.
        /// </summary>
        private string FilterCondition(string condition)
        {
            if (condition.Contains("InventoryDTO.IsSale='0' or (InventoryDTO.IsSale is null)"))
            {
                condition = condition.Replace("InventoryDTO.IsSale='0' or (InventoryDTO.IsSale is null)", "1=1");
            }
            if (condition.Contains("InventoryDTO.IsMadeSelf='0' or (InventoryDTO.IsMadeSelf is null)"))
            {
                condition = condition.Replace("InventoryDTO.IsMadeSelf='0' or (InventoryDTO.IsMadeSelf is null)", "1=1");
            }
            if (condition.Contains("InventoryDTO.IsMadeRequest='0' or (InventoryDTO.IsMadeRequest is null)"))
            {
                condition = condition.Replace("InventoryDTO.IsMadeRequest='0' or (InventoryDTO.IsMadeRequest is null)", "1=1");
            }
            if (condition.Contains("InventoryDTO.IsPurchase='0' or (InventoryDTO.IsPurchase is null)"))
            {
                condition = condition.Replace("InventoryDTO.IsPurchase='0' or (InventoryDTO.IsPurchase is null)", "1=1");
            }
            if (condition.Contains("InventoryDTO.IsMaterial='0' or (InventoryDTO.IsMaterial is null)"))
            {
                condition = condition.Replace("InventoryDTO.IsMaterial='0' or (InventoryDTO.IsMaterial is null)", "1=1");
            }
            return condition;
        }

        /// <summary>
        /// Ajax entry point for the OK button. It collects the selected rows into parallel lists,
        /// sets HasClick to true for this session and starts ExecExport in the background. It
        /// returns at once with Code "0", and the client then polls GetImportStatus and
        /// GetExportResult. An empty selection returns a resource message; other failures return
        /// the message, with Code "999" from the outer catch.
        /// </summary>
        [AjaxMethod]
        public PageEventContext ButtOk_Click(List<ExportDataGridRow> items, bool isExportStopped)
        {
            PageEventContext reesult = new PageEventContext();
            reesult.Code = "0";
            try
            {
                // group and path are set here because ExecExport reads both fields on the worker
                // thread.
                group = HttpGetter.GetString("group");
                if (string.IsNullOrEmpty(group))
                {
                    group = "BaseRecord";
                }
                path = Request.MapPath("~") + "\\Templates";
                ButtOk.Enabled = false;
                ArrayList files = new ArrayList();
                IList<OperateLogs> logs = new List<OperateLogs>();
                // Extends the session timeout to 180 for the length of the export run.
                TPContext.Current.Session.Timeout = 180;
                List<string> txtList = new List<string>();
                List<string> templateNames = new List<string>();
                List<string> templateTitles = new List<string>();
                List<int> disposalTypeList = new List<int>();
                for (int m = 0; m < items.Count; m++)
                {
                    txtList.Add(items[m].TbHidSqlValue);
                    string templateName = items[m].Name.ToString();
                    templateNames.Add(templateName);
                    string templateTitle = items[m].Title.ToString();
                    templateTitles.Add(templateTitle);
                    // Stays -1 when the row's DisposalType cannot be converted; the error is only
                    // logged.
                    int DisposalType = -1;
                    try
                    {
                        DisposalType = Convert.ToInt32(items[m].DisposalType);
                    }
                    catch (Exception ex)
                    {
                        logSrv.Error(ex.Message);
                    }
                    disposalTypeList.Add(DisposalType);
                }
                // Without selected rows, nothing starts and the Account1161 message is returned.
                if (txtList.Count > 0)
                {
                    try
                    {
                        string sid = TPContext.Current.User.SessionID;
                        // The session ID comes from TPContext here, and the same value keys
                        // ExportResult in SetExportResult.
                        SetCache(GetCacheKey(sid), "HasClick", "true");
                        HttpContext context = HttpContext.Current;
                        // The session ID and the current HttpContext go to the worker, which
                        // restores them on its own thread.
                        object[] data = new object[] { sid, context };//args有数据需要传入到异步执行的方法中
                        // BeginInvoke runs ExecExport on a thread-pool thread. SetExportResult is
                        // the callback, and sid is the async state it reads back.
                        ExecExportHandler handler = new ExecExportHandler(ExecExport);

                        //使线程使用相同的数据插槽
                        handler.BeginInvoke(txtList, templateNames, templateTitles, isExportStopped, disposalTypeList, data, SetExportResult, sid);
                    }
                    catch (Exception ex)
                    {
                        reesult.Message = " 数据导入失败，" + ex.Message;
                        return reesult;
                    }
                }
                else
                {
                    reesult.Message = ResourceHelper.GetResourceValue("Account", "Account1161");
                    return reesult;
                }
            }
            catch (Exception ex)
            {
                reesult.Message = ex.Message;
                reesult.Code = "999";
            }
            return reesult;
        }

        /// <summary>
        /// 执行导出方法的委托
        /// </summary>
        private delegate string ExecExportHandler(List<string> txtList, List<string> templateNames, List<string> templateTitles, bool isExportStopped, List<int> DisposalTypeList, object[] args);
    }
}
