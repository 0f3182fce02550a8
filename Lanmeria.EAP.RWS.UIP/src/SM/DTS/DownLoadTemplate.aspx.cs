/*
 * Serves a dialog where a user picks import templates from a two-level tree and downloads them as
 * one zip archive. LoadTemplates is called from the client through AjaxPro. It loads the template
 * groups, appends user-defined article and enum templates, and prunes each group's list in place
 * by the current user's read rights. It returns group nodes for "root", or leaf nodes for a single
 * group. Each leaf value packs a template name and a disposal type, which GenerateTemplate splits
 * to build each file, move the ones that exist into the site's Templates folder, zip them and log
 * the download.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Ufida.T.BAP.Web.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.EAP.DTS.Interface;
using Ufida.T.EAP.DTS.DTO;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.BAP.Web.ImportExport;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.EAP.Domains;
using System.IO;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.SM.CommonInterface;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.AA.DTO.UserDefineArticle;
using Ufida.T.AA.Interface.UserDefineArticle;

namespace Lanmeria.EAP.RWS.UIP.SM.DTS
{
    public partial class DownLoadTemplate : App_Code.DialogPageBase
    {
        /// <summary>
        /// Set to the site's Templates folder on every Page_Load; GenerateTemplate computes the
        /// same folder itself from HttpContext instead of reading this field.
        /// </summary>
        String path = null;

        #region 控件定义

        /// <summary>
        /// 确定按钮 ButtOk
        /// </summary>
        readonly Button ButtOk = new Button
        {
            CssClass = "btn_normal big",
            ID = "ButtOk",
            OnClientClick = "return Check();",
            AccessKey = "o",
        };
        /// <summary>
        /// 取消按钮 ButtCancel
        /// </summary>
        readonly Button ButtCancel = new Button
        {
            CssClass = "btn_normal big",
            OnClientClick = "CancelWin(); return false;",
            ID = "ButtCancel",
            AccessKey = "c",
        };

        #endregion

        #region 页面初始化


        /// <summary>
        /// DTS服务
        /// </summary>
        IDTS dts = ServiceFactory.getService() as IDTS;

        /// <summary>
        /// VoucherInfo服务
        /// </summary>
        IVoucherService voucherInfoService = ServiceFactory.getService() as IVoucherService;

        /// <summary>
        /// 日志服务
        /// </summary>
        IOperationLogService oprtLog = (IOperationLogService)ServiceFactory.getService();

        /// <summary>
        /// 账套服务
        /// </summary>
        AccountInfo aInfo = (AccountInfo)ServiceFactory.getService();

        /// <summary>
        /// Read by LoadTemplates and IsDisplayStore to get account option flags, each compared
        /// against "1"; like the other services above it is resolved once per page instance, and
        /// the as casts leave a field null when the factory returns another type.
        /// </summary>
        IAccountOptionService accountOptionService = ServiceFactory.getService() as IAccountOptionService;

        /// <summary>
        /// Button text and tooltips come from the Common global resources and are set before the
        /// buttons are added, so the rendered controls carry the localized strings; the client-side
        /// Check() and CancelWin() calls in the initializers run before any postback.
        /// </summary>
        protected override void Page_PreLoad()
        {
            ButtOk.ToolTip = GetGlobalResourceObject("Common", "CommonOK_Tip");
            ButtOk.Text = GetGlobalResourceObject("Common", "CommonOK");

            AddControls(ButtOk);

            ButtCancel.Text = GetGlobalResourceObject("Common", "CommonCancel");
            ButtCancel.ToolTip = GetGlobalResourceObject("Common", "CommonCancel_Tip");
            AddControls(ButtCancel);

        }

        /// <summary>
        /// 初始化Ajax服务
        /// </summary>
        private void InitAjax()
        {
            try
            {
                // Registers both the page type and its base dialog type so Ajax methods declared
                // on either are callable from the client; any failure goes to the shared exception
                // handler bound to this page rather than propagating.
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(DownLoadTemplate));
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(App_Code.DialogPageBase));
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(Page);
            }
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Each ReplaceTextResult pairs a placeholder id used in the markup with localized text
            // from the Account resources; base.Page_LoadComplete is called last so the base class
            // sees these results in the context.
            context.AddResults(new ReplaceTextResult
               {
                   Id = "Resources.Account.Account1131",
                   Text = GetGlobalResourceObject("Account", "Account1131"),
               });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Account.Account1144",
                Text = GetGlobalResourceObject("Account", "Account1144"),
            });

            base.Page_LoadComplete(context);
        }


        /// <summary>
        /// 是否显示【收款-记线上】
        /// </summary>
        /// <returns></returns>
        private bool IsDisplayStore()
        {
            // Looks up the franchise option with an empty first argument; only the exact string
            // "1" yields true, so any other value, including empty, hides the entry.
            var opt = accountOptionService.GetAccountInfo("", "APP_Lanmeria_Franchise");
            if (opt.Value == "1")
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Ajax Methods

        /// <summary>
        /// 加载表模板树
        /// </summary>
        /// <param name="value">"root"</param>
        /// <returns>表模板树的字符串数据</returns>
        [AjaxPro.AjaxMethod]
        public List<TreeNodeInfo> LoadTemplates(string value)
        {
            // The groups come fresh from the DTS service on every call, and the filters below
            // remove templates from these lists in place, so pruning affects only this call's
            // result.
            IList<TemplateGroupDTO> tGroupDts = dts.GetTemplateGroups(DTSTypeEnum.UserDataDict);
            AddArticleDict(ref tGroupDts);
            AddEnum(ref tGroupDts);
            List<TreeNodeInfo> resultNodes = new List<TreeNodeInfo>();


            //【采购管理】、【销售管理】功能权限未启用
            var psDto = accountOptionService.GetAccountInfo("PS");
            // Each flag is true only when the option value equals "1" exactly; a null Value here
            // would throw.
            bool isEnabledBuyAndSell = psDto.Value.Equals("1");
            //【标准进销存】功能权限已启用
            var stdierpdto = accountOptionService.GetAccountInfo("StdIERP");
            bool isEnabledStandardIERP = stdierpdto.Value.Equals("1");
            //【标准账套】功能权限已启用
            var stdack = accountOptionService.GetAccountInfo("StdAccount");
            bool isEnbledStandardAccount = stdack.Value.Equals("1");
            //【升级后标准账套】功能权限已启用
            var lck = accountOptionService.GetAccountInfo("Ledger");
            bool isEnabledLedger = lck.Value.Equals("1");
            var dt = ((IUserService)ServiceFactory.getService()).GetCurrentUser();
            bool isFromMarketingOrgan = false;
            // Membership is decided by the marketing organ id's text, lowercased, being "1"; a
            // null id leaves the flag false.
            if (dt.IdMarketingOrgan != null && dt.IdMarketingOrgan.ToString().ToLower().Equals("1"))
            {
                isFromMarketingOrgan = true;
            }


            // With "root" the method returns one non-leaf node per visible group; any other value
            // is treated as a group name and returns leaf nodes for that group's templates only.
            if (value == "root")
            {
                foreach (TemplateGroupDTO dto in tGroupDts)
                {
                    TreeNodeInfo node = new TreeNodeInfo();
                    node.IsLeaf = false;
                    node.Text = dto.GroupTitle;
                    node.Value = dto.GroupName;
                    // The node is built before the skip checks, so a skipped group's node is
                    // simply discarded; the name tests ignore case.
                    if (dto.GroupName.Equals("PrintTemp", StringComparison.OrdinalIgnoreCase))
                        continue;
                    //单独的【采购管理】、【销售管理】功能权限都没启用时，则采购和销售两个模块的基础数据不显示
                    if (dto.GroupName.Equals("Price", StringComparison.OrdinalIgnoreCase) && !((isEnabledBuyAndSell || isEnabledStandardIERP) && isFromMarketingOrgan))
                    {
                        continue;
                    }
                    // All four filters run on every group's list, not only the matching group,
                    // each pruning it in place; a group named BaseRecord, Price, Beginning or
                    // Voucher is dropped when its list is empty after pruning. For example, a
                    // Voucher group whose three templates all fail the rights checks has a count
                    // of 0 and gets no node.
                    int baseRecordCount = BaseRecordFunctionAuth(dto.TemplateDtos);
                    if (dto.GroupName.Equals("BaseRecord", StringComparison.OrdinalIgnoreCase) && baseRecordCount == 0)
                        continue;
                    int priceCount = PriceFunctionAuth(dto.TemplateDtos);
                    if (dto.GroupName.Equals("Price", StringComparison.OrdinalIgnoreCase) && priceCount == 0)
                        continue;
                    int beginningCount = BeginningFunctionAuth(dto.TemplateDtos);
                    if (dto.GroupName.Equals("Beginning", StringComparison.OrdinalIgnoreCase) && beginningCount == 0)
                        continue;
                    int voucherCount = VoucherFunctionAuth(dto.TemplateDtos);
                    if (dto.GroupName.Equals("Voucher", StringComparison.OrdinalIgnoreCase) && voucherCount == 0)
                        continue;
                    
                    resultNodes.Add(node);
                }
            }
            else
            {
                foreach (TemplateGroupDTO dto in tGroupDts)
                {
                    if (value == dto.GroupName)
                    {
                        //如果是从营销过来的，则允许导出Store【收款-记线上】，其他情况不显示，但是增品也显示Store【收款-记线上】
                        HashSet<string> allowTemplateNames = new HashSet<string>()
                        {
                            "Account",//实体类，会计科目
                            "DocType",//枚举类，单据类型
                            "CommonSummaryClass",//基础档案，常用摘要分类
                            "CommonSummary",//基础档案，常用摘要  
                            "CashFlowItemClass",//基础档案，现金流量项目分类
                            "CashFlowItem",//基础档案，现金流量项目
                            "ProcessTeam",//班组
                            "Process",//工序
                            "Routing",//工艺路线
                            "Equipment",//设备管理
                            "WorkCenterClass",//工作中心分类档案
                            "WorkCenter",//生产线名称
                            "UnqualifiedReason",//不合格原因
                            "PositionDTO",//职务
                            "AssetProp",//资产属性
                            "AssetClassTemplate",//资产类别档案
                            "IncDecWay",//增减方式档案
                            "BizUsageDTO",//经济用途档案
                            "HandleReason",//资产处理事由档案
                            "AMAssetBeginningVoucher"//事由模板（资产初始化）
                        };

                        // Store joins the hidden set only when the user is outside the marketing
                        // organ and the franchise option is not "1".
                        if (!isFromMarketingOrgan && !IsDisplayStore())
                        {
                            allowTemplateNames.Add("Store");
                        }
                        IList<TemplateDTO> templates = dto.TemplateDtos;
                        // Only the filter matching this group runs here, and its returned count is
                        // ignored; the pruned list is what the loop below walks.
                        if (dto.GroupName.ToLower() == "BaseRecord".ToLower())
                        {
                            //基础档案-根据功能权限过滤出要下载的模板
                            BaseRecordFunctionAuth(templates);
                        }
                        if (dto.GroupName.ToLower() == "Price".ToLower())
                        {
                            //供应链-根据功能权限过滤出要下载的模板
                            PriceFunctionAuth(templates);
                        }
                        if (dto.GroupName.ToLower() == "Beginning".ToLower())
                        {
                            //期初余额-根据功能权限过滤出要下载的模板
                            BeginningFunctionAuth(templates);
                        }
                        if (dto.GroupName.ToLower() == "Voucher".ToLower())
                        {
                            VoucherFunctionAuth(dto.TemplateDtos);
                        }
                        foreach (TemplateDTO tdto in templates)
                        {
                            TreeNodeInfo node = new TreeNodeInfo();
                            node.IsLeaf = true;
                            node.Text = tdto.Title;
                            // The leaf value packs the name and numeric disposal type as
                            // "Name,Type"; for example, a template named Warehouse with type 1
                            // gives "Warehouse,1", which GenerateTemplate splits back at the
                            // comma.
                            node.Value = tdto.Name + "," + tdto.DisposalType.ToString();

                            // These two templates never appear as leaves, whoever the user is.
                            if (tdto.Name.Equals("MarketingOrganDTO"))
                            {
                                continue;
                            }
                            if (tdto.Name.Equals("InvBarCodeSolution"))
                            {
                                continue;
                            }
                            if (isFromMarketingOrgan == true || !allowTemplateNames.Contains(tdto.Name))
                            {
                                resultNodes.Add(node);
                            }
                        }

                        // Only the first group whose name matches the requested value is
                        // processed.
                        break;
                    }
                }
            }

            return resultNodes;
        }

        /// <summary>
        /// Beginning balance templates are checked by fixed menu codes for known names. Any other
        /// name is mapped to a voucher type code through GetVoucherTypeByVoucherName and checked
        /// with that code. A name with no voucher type is kept without a check. The list is walked
        /// from the end so that removing an item never shifts an index still to be visited. Returns
        /// the count left, which LoadTemplates uses to drop empty groups.
        /// </summary>
        private int BeginningFunctionAuth(IList<TemplateDTO> templates)
        {
            IHoldFunctionAuthService authService = ServiceFactory.getService() as IHoldFunctionAuthService;
            var user = ((IUserService)ServiceFactory.getService()).GetCurrentUser();

            for (int i = templates.Count - 1; i >= 0; i--)
            {
                bool isHasAuth = false;

                if (templates[i].Name.Equals("AMAssetBeginningVoucherDepr") || templates[i].Name.Equals("AMAssetBeginningVoucherAmor")
                    || templates[i].Name.Equals("AMAssetBeginningVoucherMC") || templates[i].Name.Equals("AMAssetBeginningVoucherSim"))
                {//【固定资产卡片初始化】,【固定资产】->【期初余额】->【固定资产卡片初始化】>【固定资产卡片初始化】   AM1020
                    // All four fixed asset beginning variants share one menu code, so a read right
                    // on it keeps or removes them together.
                    isHasAuth = authService.IsHasAuth(user.ID.ToString(), "AM1020", "Read");
                }
                else if (templates[i].Name.Equals("AccountAuxPeriodBeginDetail") || templates[i].Name.Equals("AccountAuxPeriodBegin")
                    || templates[i].Name.Equals("AccountPeriodBegin"))
                {//【科目余额】	AccountAuxPeriodBeginDetail	期初余额	会计科目	账簿	总账相关科目期初余额	总账	科目余额初始化	SYS09102	账簿初始化
                    //【科目余额】	AccountAuxPeriodBegin	期初余额	会计科目	账簿	多辅助核算科目期初余额	总账	科目余额初始化	SYS09102	账簿初始化
                    //【科目余额】	AccountPeriodBegin	期初余额	会计科目	账簿	末级科目期初余额	总账	科目余额初始化	SYS09102	账簿初始化
                    isHasAuth = authService.IsHasAuth(user.ID.ToString(), "SYS09102", "Read");
                }
                else if (templates[i].Name.Equals("PeriodBeginNoArrival"))
                {//【暂估类期初】	PeriodBeginNoArrival	期初余额	供应链	营销单位	暂估类期初	销售管理	暂估类期初	SYS0914	暂估类期初
                    isHasAuth = authService.IsHasAuth(user.ID.ToString(), "SYS0914", "Read");
                }
                else if (templates[i].Name.Equals("ArapOriginalAmount"))
                {//【期初原币余额】	ArapOriginalAmount	期初余额	供应链	营销单位	期初原币余额	购销存基础	期初往来类	SYS0912	期初往来类
                    isHasAuth = authService.IsHasAuth(user.ID.ToString(), "SYS0912", "Read");
                }
                else if (templates[i].Name.Equals("CashFlowPeriodBegin"))
                {//【现金流量项目比例分配期初】	CashFlowPeriodBegin	期初余额	会计科目	账簿	现金流量项目比例分配期初	总账	科目余额初始化	SYS09104	资金分配系数
                    isHasAuth = authService.IsHasAuth(user.ID.ToString(), "SYS09104", "Read");
                }
                else if (templates[i].Name.Equals("cashAccountPeriodBeginning"))
                {//【银行账期初】	cashAccountPeriodBeginning	期初余额	会计科目	账簿	银行账期初	总账	现金银行期初	SYS0913	现金银行期初
                    isHasAuth = authService.IsHasAuth(user.ID.ToString(), "SYS0913", "Read");
                }
                else if (templates[i].Name.Equals("PeriodStartOfStock"))
                {//【库存期初】	PeriodStartOfStock	期初余额	供应链	供应链	期初核算类	供应链期初	SYS0911	期初核算类
                    isHasAuth = authService.IsHasAuth(user.ID.ToString(), "SYS0911", "Read");
                }
                else
                {
                    string voucherType = GetVoucherTypeByVoucherName(templates[i].Name);

                    if (!string.IsNullOrEmpty(voucherType))
                    {
                        isHasAuth = authService.IsHasAuth(user.ID.ToString(), voucherType, "Read");
                    }
                    else
                    {
                        // An empty voucher type means no menu code is known for the template, so
                        // it is treated as allowed rather than removed.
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
        /// 单据
        /// </summary>
        /// <param name="templates"></param>
        /// <returns></returns>
        private int VoucherFunctionAuth(IList<TemplateDTO> templates)
        {
            var user = ((IUserService)ServiceFactory.getService()).GetCurrentUser();
            IHoldFunctionAuthService authService = ServiceFactory.getService() as IHoldFunctionAuthService;
            for (int i = templates.Count - 1; i >= 0; i--)
            {
                bool isHasAuth = false;
                if (templates[i].Name.Equals("DocImportExport"))
                {//【单据导入】	DocImportExport	单据	系统管理	账套永久资料	单据导入（excel）	系统管理	 账套永久资料	GL0101	账套初始信息
                    isHasAuth = authService.IsHasAuth(user.ID.ToString(), "GL0101", "Read");
                }
                else if (templates[i].Name.Equals("AMAssetVoucherDepr") || templates[i].Name.Equals("AMAssetVoucherAmor")
                   || templates[i].Name.Equals("AMAssetVoucherMC") || templates[i].Name.Equals("AMAssetVoucherSim"))
                {//【固定资产卡片初始化】,【固定资产】->【期初余额】->【固定资产卡片初始化】>【固定资产卡片初始化】   AM1020
                    isHasAuth = authService.IsHasAuth(user.ID.ToString(), "AM1020", "Read");
                }
                else
                {
                    string voucherType = GetVoucherTypeByVoucherName(templates[i].Name);

                    if (!string.IsNullOrEmpty(voucherType))
                    {

                        // The comparison ignores case, and for this voucher type a read right on
                        // either SA04 or SA17 is enough to keep the template.
                        if (voucherType.ToLower() == "SA04".ToLower())
                        {
                            isHasAuth = authService.IsHasAuth(user.ID.ToString(), "SA04", "Read") || authService.IsHasAuth(user.ID.ToString(), "SA17", "Read");
                        }
                        else
                        {
                            isHasAuth = authService.IsHasAuth(user.ID.ToString(), voucherType, "Read");
                        }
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
        /// A template is removed only when it has a non-blank MenuCode and the user lacks read
        /// rights on that code; blank codes always survive. The backward loop keeps removals from
        /// skipping items.
        /// </summary>
        private int BaseRecordFunctionAuth(IList<TemplateDTO> templates)
        {
            var user = ((IUserService)ServiceFactory.getService()).GetCurrentUser();
            IHoldFunctionAuthService authService = ServiceFactory.getService() as IHoldFunctionAuthService;
            for (int i = templates.Count - 1; i >= 0; i--)
            {
                if (!string.IsNullOrWhiteSpace(templates[i].MenuCode) && !authService.IsHasAuth(user.ID.ToString(), templates[i].MenuCode, "Read"))
                {
                    templates.Remove(templates[i]);
                }
            }
            return templates.Count;
        }

        /// <summary>
        /// Same rule as BaseRecordFunctionAuth, applied to supply chain price templates: blank
        /// MenuCode is kept, otherwise a read right on it is required.
        /// </summary>
        private int PriceFunctionAuth(IList<TemplateDTO> templates)
        {
            var user = ((IUserService)ServiceFactory.getService()).GetCurrentUser();
            IHoldFunctionAuthService authService = ServiceFactory.getService() as IHoldFunctionAuthService;
            for (int i = templates.Count - 1; i >= 0; i--)
            {
                if (!string.IsNullOrWhiteSpace(templates[i].MenuCode) && !authService.IsHasAuth(user.ID.ToString(), templates[i].MenuCode, "Read"))
                {
                    templates.Remove(templates[i]);
                }
            }
            return templates.Count;
        }

        /// <summary>
        /// The voucher name is embedded in a quoted filter string, with each single quote doubled
        /// so a name like O'Neil stays within the literal. FindFirst returns the first matching
        /// voucher type; its Code is returned, and a missing match or a null Code gives an empty
        /// string, which callers read as no rights check needed.
        /// </summary>
        private string GetVoucherTypeByVoucherName(string voucherName)
        {
            IVoucherTypeService service = ServiceFactory.getService() as IVoucherTypeService;
            int resultCount;
            string safeVoucherName = voucherName == null ? voucherName : voucherName.Replace("'", "''");
            VoucherTypeDTO voucherType = service.FindFirst(out resultCount, new VoucherTypeDTO(), " VoucherName='" + safeVoucherName + "'", 0);

            if (voucherType != null && voucherType.Code != null)
            {
                return voucherType.Code;
            }

            return string.Empty;
        }

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // A negative expiry marks the response as already expired, so the browser fetches the
            // dialog afresh each time.
            Response.Expires = -1;
            path = Request.MapPath("~") + "\\Templates";
            if (!IsPostBack)
            {
                // Set only on the first request; the attribute sits alongside the OnClientClick
                // from the button's initializer.
                ButtCancel.Attributes["onclick"] = "CancelWin(); return false;window.close();return false;";
            }
            //初始化ajax相关
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(this.GetType());

            // SYS9101 is the same menu code GenerateTemplate records in the operation log for a
            // template download.
            MenuCode = "SYS9101";
            RequestUrl = Request.RawUrl;
        }
        #region 结构化枚举存储结构

        /// <summary>
        /// 增加新的结构化枚举导出模板
        /// </summary>
        /// <param name="tGroupDts"></param>
        private void AddArticleDict(ref IList<TemplateGroupDTO> tGroupDts)
        {
            // New user-defined article dictionaries become templates in the BaseRecord group with
            // disposal type 6; nothing is added when the service returns null or an empty list, or
            // when no group has that exact (case-sensitive) name.
            IUserDefineArticleIOService userDefineArticleSerivce = ServiceFactory.getService() as IUserDefineArticleIOService;
            IList<UserDefineArticleDictDTO> newArticleDictDtos = userDefineArticleSerivce.GetNewArticleDict();
            if (newArticleDictDtos != null && newArticleDictDtos.Count > 0)
            {
                foreach (TemplateGroupDTO dto in tGroupDts)
                {
                    if (dto.GroupName == "BaseRecord")
                    {
                        foreach (UserDefineArticleDictDTO item in newArticleDictDtos)
                        {
                            TemplateDTO tdto = new TemplateDTO();
                            tdto.VoucherInfoID = item.ID.ToString();
                            tdto.Name = item.Name;
                            tdto.Title = item.Title;
                            tdto.DisposalType = 6;
                            dto.TemplateDtos.Add(tdto);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 增加新的系统枚举和自定义枚举导出模板
        /// </summary>
        /// <param name="tGroupDts"></param>
        private void AddEnum(ref IList<TemplateGroupDTO> tGroupDts)
        {
            // User-added enums and free item enums become EnumRecord templates with disposal type
            // 4, and each is added only to the first group named EnumRecord.
            IEnumService enumService = ServiceFactory.getService() as IEnumService;
            DataTable dt = enumService.GetUserAddEnumList();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (TemplateGroupDTO dto in tGroupDts)
                {
                    if (dto.GroupName == "EnumRecord")
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            TemplateDTO tdto = new TemplateDTO();
                            tdto.VoucherInfoID = row["ID"].ToString();
                            tdto.Name = row["Name"].ToString();
                            tdto.Title = row["Title"].ToString();
                            tdto.DisposalType = 4;
                            dto.TemplateDtos.Add(tdto);
                        }
                        break;
                    }
                }
            }

            DataTable dtFreeItem = enumService.GetFreeItemEnumList();
            if (dtFreeItem != null && dtFreeItem.Rows.Count > 0)
            {
                foreach (TemplateGroupDTO dto in tGroupDts)
                {
                    if (dto.GroupName == "EnumRecord")
                    {
                        foreach (DataRow row in dtFreeItem.Rows)
                        {
                            TemplateDTO tdto = new TemplateDTO();
                            tdto.VoucherInfoID = row["ID"].ToString();
                            // Free item rows get the EnumRecord_ prefix here, before the loop
                            // below runs.
                            tdto.Name = "EnumRecord_" + row["Name"].ToString();
                            tdto.Title = row["Title"].ToString();
                            tdto.DisposalType = 4;
                            dto.TemplateDtos.Add(tdto);
                        }
                        break;
                    }
                }
            }

            // Every template in an EnumRecord group, including the rows added above, gets
            // EnumRecord_ prepended to its name, so the name sent back through the leaf value
            // carries this prefix.
            foreach (TemplateGroupDTO dto in tGroupDts)
            {
                if (dto.GroupName == "EnumRecord")
                {
                    for (int i = 0; i < dto.TemplateDtos.Count; i++)
                    {
                        dto.TemplateDtos[i].Name = "EnumRecord_" + dto.TemplateDtos[i].Name;
                    }
                }
            }
        }

        #endregion

        [AjaxPro.AjaxMethod]
        public string GenerateTemplate(string[] values)
        {
            ArrayList fileNames = new ArrayList();
            string templatePath = HttpContext.Current.Request.MapPath("~") + "\\Templates";
            // Each value must be "Name,Type" as built in LoadTemplates; a value with no comma or a
            // non-numeric type throws here, so the whole request fails.
            foreach (String value in values)
            {
                string[] valueAndType = value.Split(',');
                string valueName = valueAndType[0];
                VoucherType vType = TypeTransfer.GetTypebyNum(Convert.ToInt32(valueAndType[1]));
                Ufida.T.EAP.Domains.DTO dto = new ImportExportService().GetDetaMeta(valueName, vType);
                string fileName = ImportExportFactory.GetImportExportService(vType, "").GetTemplate(dto, vType);
                // Only generated files that actually exist on disk are gathered; a template whose
                // file is missing is silently left out of the archive.
                if (File.Exists(fileName))
                {
                    fileNames.Add(fileName);
                }
            }
            if (!Directory.Exists(templatePath))
            {
                Directory.CreateDirectory(templatePath);
            }
            //rename the file
            for (int i = 0; i < fileNames.Count; i++)
            {
                string oldFile = fileNames[i].ToString();
                FileInfo file = new FileInfo(oldFile);
                string direction = templatePath;
                // Drops everything up to and including the first underscore in the file name; for
                // "123_Account.xls" the copy becomes "Account.xls". With no underscore, IndexOf
                // gives -1, so Substring(0) keeps the whole name.
                string newFile = direction + "\\" + file.Name.Substring(file.Name.IndexOf("_") + 1);
                // An existing file with the target name is deleted first because File.Copy does
                // not overwrite; copy then delete moves the file, and the list now points at the
                // new path.
                if (File.Exists(newFile))
                {
                    File.Delete(newFile);
                }
                File.Copy(oldFile, newFile);
                File.Delete(oldFile);
                fileNames[i] = newFile;
            }

            // Prefixing the tick count keeps each archive name distinct from earlier downloads
            // that remain in the folder.
            string txtFilePathAndName = DateTime.Now.Ticks.ToString() + "_" + ResourceHelper.GetResourceValue("Account", "Account1147") + ".zip";//模板：Template。

            string zipPathName = templatePath + "\\" + txtFilePathAndName;

            if (File.Exists(zipPathName))
            {
                File.Delete(zipPathName);
            }

            Zip.Utility.ZIPPER zipper = new Zip.Utility.ZIPPER();
            zipper.FolderToZIP = templatePath;
            zipper.FileNamesToZIP = fileNames;
            zipper.FileNameZipped = zipPathName;
            // Only the listed files go into the archive; after zipping, those loose copies are
            // deleted, so only the zip stays in the Templates folder.
            zipper.ZipFiles();

            foreach (string temp in fileNames)
            {
                File.Delete(temp);
            }
            zipper.Dispose();
            // The download is logged under menu code SYS9101 with the Account1131 resource text as
            // its description.
            oprtLog.AddLog(BringType.None, "SYS", "SYS9101", ResourceHelper.GetResourceValue("Account", "Account1131"), Ufida.T.EAP.CommonDTO.Status.UnAction, "", "");//"模板下载"
            // Only the URL-encoded file name is returned, not the full path; the client combines
            // it with the Templates folder to fetch the zip.
            return Server.UrlEncode(txtFilePathAndName);
        }
    }
}
