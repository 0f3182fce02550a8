/*
 * Decides which controls of the account setup and options pages are shown for the current session.
 * Fixed lists pair each page control ID with an option name, and some entries are added only when
 * IsTPlusPop reports that the edition is not the simplified one. GetName and GetFuntionEnabledName
 * turn the Period rows cached through AccountValue whose Value is "1" into enabled option names,
 * and the visibility methods show a control only when its option name is among them. The edition
 * flag and product version are kept in static fields shared by all requests, and reading
 * IsTPlusPop can also rewrite the cached business info, the session user and the product version.
 */
namespace Ufida.T.SM.UIP
{
    using Ufida.T.EAP.Domains;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.DataStruct.Context.TPDeployment;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.DataStruct;
    using Ufida.T.SM.Interface;
    using Ufida.T.SM.AccountOption.Interface;
    using Ufida.T.SM.FunctionEnableSetting.Interface;
    using Ufida.T.EAP.Login;
    using Ufida.T.EAP.Logging;
    using Ufida.T.EAP.VCache;
using Ufida.T.SM.DTO.Account;
using System;
    using System.Runtime.Remoting.Messaging;
    using System.Web.UI;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Maps page control IDs to option names and decides from the enabled functions which setup
    /// pages and controls are shown.
    /// </summary>
    public class OptionsPage
    {
        /// <summary>
        /// Uses the same logger name as AccountValue, so entries written here, such as the
        /// special-edition warning below, go to the same log.
        /// </summary>
        private static ILog log = LogManager.GetLogger("CreateAccount.log", "AccountValue");

        /// <summary>
        /// Cached edition flag shared by all requests in the process; IsTPlusPop re-derives it on
        /// every read when deployed as PopTenant.
        /// </summary>
        private static bool? isTPlusPop;

        /// <summary>
        /// 单选框被选中后触发的控件的名称
        /// </summary>
        public string Name;
        /// <summary>
        /// 指接收页面的ID
        /// </summary>
        public string PageID;

        /// <summary>
        /// Each entry pairs a control ID on the options page (PageID) with the option name checked
        /// against the enabled names (Name).
        /// </summary>
        public static IList<OptionsPage> GetOptions()
        {
            // Each call builds a new list, so callers may append to it, as GetPopOptions does,
            // without changing what later calls return.
            IList<OptionsPage> OPs = new List<OptionsPage>();

            // Keys are control IDs and values are option names; several controls may share one
            // option name so that they are shown or hidden together.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The simplified edition sets these options elsewhere, so their controls are listed
            // only for the full version and are never hidden there.
            if (!IsTPlusPop)//POP不需要从业务参数页中隐藏这些控件（因为POP是通过另外的途径设置的）
            {//目标页面控件的ID-单选项中对应的Options的名称
                // The checkbox and its label share one option name, so if IsPartnerClass is
                // enabled both cbPartnerClass and lblPartnerClass become visible, and if it is
                // not, both are hidden.
                dic.Add("cbPartnerClass", "IsPartnerClass");
                dic.Add("lblPartnerClass", "IsPartnerClass");
                dic.Add("cbProjectInfoClass", "IsProgramDossier");
                dic.Add("lblProjectInfoClass", "IsProgramDossier");
                dic.Add("cbInventoryClass", "IsInventoryClass");
                dic.Add("lblInventoryClass", "IsInventoryClass");
                dic.Add("cbMultiCurrency", "IsMultiCurrency");
                dic.Add("lblMultiCurrency", "IsMultiCurrency");
                dic.Add("trPriceIntegeration", "PriceIntegeration");
                dic.Add("trInvoicePriceIntegeration", "InvoicePriceIntegeration");
                dic.Add("trInvoicePricePrecision", "InvoicePricePrecision");
                dic.Add("trExchangeRatePrecision", "ExchangeRatePrecision");
                //2010-11-9调整
                dic.Add("trProductRateDecimalDigits", "ProductRateDecimalDigits");
                dic.Add("trShrinkageRateDecimalDigits", "ShrinkageRateDecimalDigits");
                dic.Add("trDeprRateDecimalDigits", "DeprRateDecimalDigits");
            }

            // The currency rows are listed in every edition, unlike the block above.
            dic.Add("trCurrencyCode", "CurrencyCode");
            dic.Add("trCurrencyName", "CurrencyName");
            dic.Add("trCurrencySymbol", "CurrencySymbol");

            dic.Add("trDiscountRateDecimalDigits", "DiscountRateDecimalDigits");
            dic.Add("trQuantityPrecision", "QuantityPrecision");
            dic.Add("trPricePrecision", "PricePrecision");
            dic.Add("trProportionRatePrecision", "ProportionRatePrecision");
            // A fieldset entry hides its whole group of child controls when its option name is not
            // enabled, because a hidden container does not render its children.
            dic.Add("fieldsetPriceMode", "PriceMode");
            dic.Add("fieldsetPriceOpportunity", "PriceOpportunity");
            dic.Add("fieldDataPrecision", "DataPrecision");
            dic.Add("fieldsetCashierCheckAccount", "CashierCheckAccount");

            // Dictionary keys are control IDs, so each control appears once; a duplicate Add would
            // throw.
            foreach (KeyValuePair<string, string> kv in dic)
            {
                // Name gets the option name and PageID gets the control ID, which is the
                // orientation the visibility methods expect.
                OptionsPage op = new OptionsPage();
                op.Name = kv.Value;
                op.PageID = kv.Key;

                OPs.Add(op);
            }
            return OPs;
        }

        #region POP行业助手控制显示或隐藏相应的控件
        /// <summary>
        /// POP依据行业类型及选项控件来显示账套对应项
        /// </summary>
        /// <param name="OPs"></param>
        /// <returns></returns>
        public static List<EnumItem> GetControlVisibleStatusByOptions(IList<OptionsPage> OPs)
        {
            // Produces one EnumItem per input entry, in input order, so duplicate entries in OPs
            // give duplicate items.
            List<EnumItem> ens = new List<EnumItem>();

            // Calls GetName once for all items rather than per option.
            IList<string> listName = GetName();//获取POP行业助手参数

            foreach (OptionsPage op in OPs)
            {
                EnumItem item = new EnumItem();

                // Code is "1" when the option name is among the enabled names and "0" otherwise,
                // while Name always holds the control ID. For example, lblMultiCurrency with
                // IsMultiCurrency enabled gives Name lblMultiCurrency and Code "1".
                if (!listName.Contains(op.Name))
                {
                    item.Name = op.PageID;
                    item.Code = "0";
                }
                else
                {
                    item.Name = op.PageID;
                    item.Code = "1";
                }
                ens.Add(item);

            }
            return ens;
        }
        /// <summary>
        /// POP销售业务选项设置
        /// </summary>
        /// <returns></returns>
        public static IList<OptionsPage> GetAccountOptions()
        {
            // Lists the controls of the account form. As in GetOptions, the approve, sign and
            // voucher-type entries are added only outside the simplified edition.
            IList<OptionsPage> OPs = new List<OptionsPage>();

            IDictionary<string, string> dic = new Dictionary<string, string>();

            if (!IsTPlusPop)
            {
                dic.Add("cbNeedApprove", "IsBookkeepOnlyWhenVoucherAudit");                       //1.凭证不经过审核，不能记账
                dic.Add("lblNeedApprove", "IsBookkeepOnlyWhenVoucherAudit");
                dic.Add("cbNeedSign", "IsPayOnlyWhenCashierSignature");                            //2.凭证未经过出纳签字，不能付款
                dic.Add("lblNeedSign", "IsPayOnlyWhenCashierSignature");
                // The label and the drop-down both follow DocType, the same option as
                // fieldsetDocType below.
                dic.Add("lblVoucherType", "DocType");//选择凭证字                                      //4.凭证类型
                dic.Add("DropDownListVoucherType", "DocType");
            }
            // The trade kind and account-coding entries are listed in every edition.
            dic.Add("lblIndustryType", "TradeKind");                                             //2.行业类型
            dic.Add("DropDownListIndustryType", "TradeKind");
            dic.Add("lblIsSetAccountCodingByTradeKind", "IsSetAccountCodingByTradeKind");//是否根据行业类型自动生成科目编码
            dic.Add("cbIsSetAccountCodingByTradeKind", "IsSetAccountCodingByTradeKind");
            // Listed with its own name as option, so the preview button shows only when
            // "ButtonPreview" is returned as an enabled name.
            dic.Add("ButtonPreview", "ButtonPreview");

            // This entry is listed in every edition, so in the simplified edition DocType still
            // drives this fieldset even though the voucher-type label and drop-down are not
            // listed.
            dic.Add("fieldsetDocType", "DocType");//凭证类型
            dic.Add("fieldsetAccountCodingLevel", "AccountCodingLevel");//科目编码方案

            // Performs the same conversion as in GetOptions: the dictionary value becomes Name and
            // the key becomes PageID.
            foreach (KeyValuePair<string, string> kv in dic)
            {
                OptionsPage op = new OptionsPage();
                op.Name = kv.Value;
                op.PageID = kv.Key;

                OPs.Add(op);
            }
            return OPs;
        }
        /// <summary>
        /// POP所有账套选项
        /// </summary>
        /// <returns></returns>
        public static IList<OptionsPage> GetPopOptions()
        {
            IList<OptionsPage> OPs = new List<OptionsPage>();
            IDictionary<string, string> dic = new Dictionary<string, string>();
            IList<OptionsPage> listOP = new List<OptionsPage>();//单选框

            // Starts from the options-page list and appends the account-form list, so the result
            // holds the GetOptions entries first. Each of the two lists reads IsTPlusPop on its
            // own.
            OPs = GetOptions();
            IList<OptionsPage> popOP = GetAccountOptions();

            foreach (OptionsPage op in popOP)
            {
                OPs.Add(op);
            }

            return OPs;
        }
        #endregion
        /// <summary>
        /// Unlike the other lists, Name is the key and PageID the value here; both are equal in
        /// every entry, so the swap has no effect.
        /// </summary>
        private static IList<OptionsPage> GetBusinessProcess()
        {
            // Unlike the other lists, these entries do not depend on the edition. GetPageVisible
            // and OptionsValidate use them for the BusinessProcess step.
            IList<OptionsPage> OPs = new List<OptionsPage>();

            IDictionary<string, string> dic = new Dictionary<string, string>();

            dic.Add("PUWorkflow", "PUWorkflow");                    //采购业务
            dic.Add("SAWorkflow", "SAWorkflow");
            dic.Add("SADefaultWorkflow", "SADefaultWorkflow");
            dic.Add("PUDefaultWorkflow", "PUDefaultWorkflow");

            dic.Add("SAAccount", "SAAccount");                    //销售业务
            dic.Add("PUAccount", "PUAccount");
            dic.Add("SAAccountDefaultWorkflow", "SAAccountDefaultWorkflow");
            dic.Add("PUAccountDefaultWorkflow", "PUAccountDefaultWorkflow");

            foreach (KeyValuePair<string, string> kv in dic)
            {
                OptionsPage op = new OptionsPage();
                op.Name = kv.Key;
                op.PageID = kv.Value;

                OPs.Add(op);
            }
            return OPs;
        }

        /// <summary>
        /// 账套单页面功能启用验证 Pop企业版\Pop版\正式版
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        public static void OptionsFuntionEnabledValidate(Page P, AccountEnum AE)
        {
            // Uses GetFuntionEnabledName rather than GetName, so options whose period status is
            // "FunPeriodChange" stay hidden here even when selected.
            IList<string> names = GetFuntionEnabledName();

            SetControlsVisibleStatus(P, AE, names);
        }
        /// <summary>
        /// 账套单页面功能启用验证 Pop企业版\Pop版\正式版 
        /// </summary>
        /// <param name="P"></param>
        /// <param name="AE"></param>
        /// <param name="resultDic"></param>
        /// <returns></returns>
        public static Dictionary<string, object> OptionsFuntionEnabledValidateForAjaxPro(Page P, AccountEnum AE, Dictionary<string, object> resultDic)
        {
            // Takes its names from the same source as OptionsFuntionEnabledValidate. The controls
            // are toggled on the page, and their states are also written into resultDic for the
            // client.
            IList<string> names = GetFuntionEnabledName();

            SetControlsVisibleStatusForAjaxPro(P, AE, names, resultDic);

            // resultDic is the caller's dictionary filled in place, so the returned value is that
            // same object.
            return resultDic;
        }
        //isEnablePeriodused-账套启用期间-实账套的已使用
        private static Dictionary<string, object> SetControlsVisibleStatusForAjaxPro(Page P, AccountEnum AE, IList<string> Names, Dictionary<string, object> resultDic)
        {
            //账套选项
            if (AE == AccountEnum.Optionsss)
            {
                // Only Optionsss and Account are handled; any other step leaves both the page and
                // resultDic untouched.
                IList<OptionsPage> ops = GetOptions();
                foreach (OptionsPage op in ops)
                {
                    // Controls not on the given page are skipped and left out of resultDic.
                    Control control = P.FindControl(op.PageID);
                    if (control != null)
                    {
                        if (Names.Contains(op.Name) == false)
                        {
                            control.Visible = false;
                            // An entry already in resultDic is kept as it is, so a value the
                            // caller put there first wins in the dictionary while the control
                            // itself is still set.
                            if (resultDic.ContainsKey(op.PageID) == false)
                                resultDic.Add(op.PageID, false);
                        }
                        else
                        {
                            control.Visible = true;
                            if (resultDic.ContainsKey(op.PageID) == false)
                                resultDic.Add(op.PageID, true);
                        }
                    }
                }
            }
            //账套单
            if (AE == AccountEnum.Account)
            {
                // Runs the same loop over the account-form list.
                IList<OptionsPage> ops = GetAccountOptions();
                foreach (OptionsPage op in ops)
                {
                    Control control = P.FindControl(op.PageID);
                    if (control != null)
                    {
                        if (Names.Contains(op.Name) == false)
                        {
                            control.Visible = false;
                            if (resultDic.ContainsKey(op.PageID) == false)
                                resultDic.Add(op.PageID, false);
                        }
                        else
                        {
                            control.Visible = true;
                            if (resultDic.ContainsKey(op.PageID) == false)
                                resultDic.Add(op.PageID, true);
                        }
                    }
                }
            }

            return resultDic;
        }
        /// <summary>
        /// Server-side counterpart of the Ajax variant: it uses the same lists and the same rule
        /// but only sets Visible, without reporting states.
        /// </summary>
        private static void SetControlsVisibleStatus(Page P, AccountEnum AE, IList<string> Names)
        {
            //账套选项
            if (AE == AccountEnum.Optionsss)
            {
                IList<OptionsPage> ops = GetOptions();
                foreach (OptionsPage op in ops)
                {
                    // Page.FindControl searches the page's own naming container, so a control
                    // nested inside another naming container is not found and is left as it is.
                    Control control = P.FindControl(op.PageID);
                    if (control != null)
                    {
                        // Visibility is set in both directions, so a control hidden earlier is
                        // shown again once its option becomes enabled.
                        if (Names.Contains(op.Name) == false)
                        {
                            control.Visible = false;
                        }
                        else
                        {
                            control.Visible = true;
                        }
                    }
                }
            }
            //账套单
            if (AE == AccountEnum.Account)
            {
                IList<OptionsPage> ops = GetAccountOptions();
                foreach (OptionsPage op in ops)
                {
                    Control control = P.FindControl(op.PageID);
                    if (control != null)
                    {
                        if (Names.Contains(op.Name) == false)
                        {
                            control.Visible = false;
                        }
                        else
                        {
                            control.Visible = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置的元素是否可见
        /// </summary>
        public static bool GetPageVisible(AccountEnum aEnum)
        {
            // Return value unused; the call may exist for its side effect.
            ServiceFactory.getService();

            // The period step is always shown, without checking any options.
            if (aEnum == AccountEnum.Period)
            {
                return true;
            }

            // A page counts as visible as soon as one of its listed option names is enabled. This
            // uses GetName, which, unlike GetFuntionEnabledName, keeps FunPeriodChange rows.
            if (aEnum == AccountEnum.Optionsss)
            {
                IList<string> names = GetName();
                IList<OptionsPage> ops = GetOptions();
                foreach (OptionsPage op in ops)
                {
                    if (names.Contains(op.Name))
                    {
                        return true;
                    }
                }
            }
            else if (aEnum == AccountEnum.Account)
            {
                AccountManager.GetSetupVersion();

                IList<string> names = GetName();
                IList<OptionsPage> ops = GetAccountOptions();
                foreach (OptionsPage op in ops)
                {
                    if (names.Contains(op.Name))
                    {
                        return true;
                    }
                }
            }
            else if (aEnum == AccountEnum.BusinessProcess)
            {
                AccountManager.GetSetupVersion();

                IList<string> names = GetName();
                IList<OptionsPage> ops = GetBusinessProcess();
                foreach (OptionsPage op in ops)
                {
                    if (names.Contains(op.Name))
                    {
                        return true;
                    }
                }
            }
            // Any other step, or a step whose listed options are all off, is reported as hidden.
            return false;
        }
        /// <summary>
        /// 用来控制选项页对流程一的显示
        /// </summary>
        /// <param name="AE"></param>
        /// <returns></returns>
        public static int OptionsValidate(AccountEnum AE)
        {
            // The count starts at 1 and grows by one for each listed control whose option is
            // enabled, so controls sharing one option count separately. For example, outside the
            // simplified edition, IsMultiCurrency enabled on the options step adds its checkbox
            // and label and gives 3.
            int i = 1;
            // The deployment type is read for every step, although only the period branch uses it.
            DeploymentType version = (ServiceFactory.getService() as ISystemRunTime).GetDeploymentType();
            if (AE == AccountEnum.Period)
            {
                AccountManager.GetSetupVersion();
                // For the period step the result is 0 on a PopTenant deployment and 1 otherwise,
                // regardless of any options.
                if (version == DeploymentType.PopTenant)
                {
                    return 0;
                }
                return 1;
            }

            // A step other than the three handled below returns 1 unchanged.
            IList<string> names = GetName();
            if (AE == AccountEnum.Optionsss)
            {
                IList<OptionsPage> ops = GetOptions();
                foreach (OptionsPage op in ops)
                {
                    if (names.Contains(op.Name) == true)
                    {
                        i++;
                    }
                }
            }

            if (AE == AccountEnum.Account)
            {
                IList<OptionsPage> ops = GetAccountOptions();
                foreach (OptionsPage op in ops)
                {
                    if (names.Contains(op.Name) == true)
                    {
                        i++;
                    }
                }
            }

            if (AE == AccountEnum.BusinessProcess)
            {
                IList<OptionsPage> ops = GetBusinessProcess();
                foreach (OptionsPage op in ops)
                {
                    if (names.Contains(op.Name) == true)
                    {
                        i++;
                    }
                }
            }
            return i;
        }

        /// <summary>
        /// Returns an empty list when no period data is cached; otherwise maps the names of entries
        /// whose Value is "1" to option names through the account option service.
        /// </summary>
        public static IList<string> GetName()
        {
            // Reads the Period entry as a list of AccInformationDTO rows.
            IList<AccountInfo.DTO.AccInformationDTO> acs = (IList<AccountInfo.DTO.AccInformationDTO>)AccountValue.GetAccount(AccountEnum.Period);
            IList<string> names = new List<string>();
            if (acs != null)
            {
                IList<string> functionEnableList = new List<string>();
                //select=1的是启用
                foreach (AccountInfo.DTO.AccInformationDTO ac in acs)
                {

                    // Only the exact string "1" counts, so "0", null or any other text leaves the
                    // row out.
                    if (ac.Value == "1")
                    {
                        functionEnableList.Add(ac.Name);
                    }
                }
                IAccountOptionService aos = ServiceFactory.getService() as IAccountOptionService;
                // The service turns the selected row names into option names, and its result is
                // returned as is.
                names = aos.GetSetName(functionEnableList);
                return names;
            }

            return names;
        }


        #region 缓存存储的VersionTypeEnum值
        /// <summary>
        /// Process-wide cache of the product edition; the first read fills it from the build info
        /// and later reads never query again.
        /// </summary>
        private static VersionTypeEnum? currentVersionType;

        /// <summary>
        /// Reads after the first one skip the build info service. The setter, which IsTPlusPop also
        /// uses, replaces the cached value for the whole process.
        /// </summary>
        public static VersionTypeEnum CurrentVersion
        {
            get
            {
                if (currentVersionType != null && currentVersionType.HasValue)
                {
                    return currentVersionType.Value;
                }

                // app current modify
                IBuildInfo sysInfo = ServiceFactory.getService() as IBuildInfo;
                // The value is cached before it is returned, so a later change to the product
                // build info is not seen here unless the setter is called.
                currentVersionType = sysInfo.GetProductBuildInfo().VersionType;

                return currentVersionType.Value;
            }
            set { currentVersionType = value; }
        }
        #endregion

        /// <summary>
        /// 获取当前系统部署模式： 企业模式/而普通录模式
        /// </summary>
        /// <returns></returns>
        public static DeploymentType GetDeployment()
        {
            // Not cached: every call asks the runtime service, and IsTPlusPop makes this call on
            // each read.
            ISystemRunTime runTime = ServiceFactory.getService() as ISystemRunTime;
            DeploymentType type = runTime.GetDeploymentType();
            return type;
        }

        /// <summary>
        /// 取得等同于"账套维护"、"账套单"中，选择了功能启用的财务设置项的Name
        /// </summary>
        /// <returns></returns>
        public static IList<string> GetFuntionEnabledName()
        {
            // Uses the same source as GetName; the only difference is the period-status filter
            // below.
            IList<AccountInfo.DTO.AccInformationDTO> acs = (IList<AccountInfo.DTO.AccInformationDTO>)AccountValue.GetAccount(AccountEnum.Period);
            IList<string> names = new List<string>();
            // The function-enable service is fetched even when no Period data is cached.
            IFunctionEnable functionService = ServiceFactory.getService() as IFunctionEnable;
            if (acs != null)
            {
                IList<string> selectedTypeName = new List<string>();
                foreach (AccountInfo.DTO.AccInformationDTO ac in acs)
                {
                    // The status check runs first, so a row reported as "FunPeriodChange" is
                    // skipped even when its Value is "1". Other rows are kept only when their
                    // Value is "1".
                    if (functionService.GetDataStatus(ac, 2) == "FunPeriodChange")
                    {
                        continue;
                    }
                    else if (ac.Value == "1")
                    {
                        selectedTypeName.Add(ac.Name);
                    }
                }
                IAccountOptionService aos = ServiceFactory.getService() as IAccountOptionService;
                names = aos.GetSetName(selectedTypeName);
            }
            // Returns an empty list when no Period data is cached.
            return names;
        }

        /// <summary>
        /// 是否TPlus简版
        /// </summary>
        public static bool IsTPlusPop
        {
            get
            {
                // The deployment is checked on every read, before the cached flag is considered.
                var depType = GetDeployment();
                // Only non-PopTenant deployments reuse the cached flag, since a tenant deployment
                // may serve users of different editions.
                if (isTPlusPop != null &&
                    depType != DeploymentType.PopTenant)
                {
                    return isTPlusPop.Value;
                }
                // Without a UserInfo user, or without cached business info, the edition comes from
                // the product build info at the end.
                var user = TPContext.Current.User as UserInfo;
                if (user != null)
                {
                    string sessionId = string.Empty;
                    // Here the session id source depends on whether a session exists, while
                    // AccountValue chooses it by whether a user exists. Both fall back to the
                    // "c_u_i_d" call context slot.
                    if (TPContext.Current.Session == null) //微信端登录
                    {
                        sessionId = CallContext.GetData("c_u_i_d").ToString();
                    }
                    else //PC端
                    {
                        sessionId = TPContext.Current.User.SessionID;
                    }
                    // Restores the edition from the business info cached for this session; without
                    // it the product build info decides.
                    var busiInfo =CacheManager.getMemoryCache(sessionId + "_BusiInfo_Key")[AccountEnum.BusinessInfo.ToString()] as Ufida.T.SM.DTO.BusinessInfo;
                    // The entry is read under the BusinessInfo enum name, and any value that is
                    // not a BusinessInfo becomes null through the as cast.
                    if (busiInfo != null)
                    {
                        //还原BusinessInfo
                        AccountValue.SaveAccount(AccountEnum.BusinessInfo, busiInfo);

                        // Missing buy info or edition triggers a fresh lookup from card number and
                        // CD key; errMsg is ignored and the result may stay without a value.
                        if (string.IsNullOrEmpty(busiInfo.BuyInfos) || !busiInfo.VersionType.HasValue)
                        {
                            string errMsg = string.Empty;
                            //根据器件号和CDKey重现获取VersionType
                            var authService = ServiceFactory.getService() as Ufida.T.EAP.CloudAuthentication.Interface.ISaasAuthentication;
                            busiInfo.VersionType = authService.GetVersionType(busiInfo.CardNo, busiInfo.CDKey, out errMsg);
                        }

                        // A VersionType that still has no value compares unequal here, giving
                        // false.
                        bool isPop = busiInfo.VersionType == VersionTypeEnum.POPEditionVersion;
                        // Stored in the process-wide field, so non-PopTenant deployments return it
                        // on later reads without reading the session cache again.
                        isTPlusPop = isPop;//IsTPlusPop

                        // app current modify
                        IBuildInfo sysInfo = ServiceFactory.getService() as IBuildInfo;
                        // ProductFlag is compared with the enum member's name text, so a flag
                        // spelled any other way also triggers SetProductVersion.
                        var productInfo = sysInfo.GetProductBuildInfo();
                        // Aligns the product build info with the tenant's edition when either the
                        // version type or the product flag differs.
                        if (productInfo.VersionType != busiInfo.VersionType.Value ||
                            productInfo.ProductFlag != busiInfo.VersionType.ToString())
                        {
                            sysInfo.SetProductVersion(busiInfo.VersionType.Value);
                        }

                        var acct = (ServiceFactory.getService() as Ufida.T.EAP.CommonInterface.SystemManagement.IAccount);
                        // The session user and CurrentVersion are updated too, so later checks
                        // agree with this result.
                        user.VersionType = busiInfo.VersionType.Value;
                        // Setting CurrentVersion here means its next read returns this edition
                        // without querying the build info.
                        CurrentVersion = busiInfo.VersionType.Value;
                        // Passes the user, now carrying the new VersionType, to the account
                        // service's SetSession.
                        acct.SetSession(user);
                        return isPop;
                    }
                }
                VersionTypeEnum verType = (ServiceFactory.getService() as IBuildInfo).GetProductBuildInfo().VersionType;
                bool isPopVersion = verType == VersionTypeEnum.POPEditionVersion;
                isTPlusPop = isPopVersion;
                return isPopVersion;
            }
            // Setting the flag overrides the computed value only for non-PopTenant deployments;
            // reads on a PopTenant deployment compute it again.
            set { isTPlusPop = value; }
        }


        /// <summary>
        /// Delegates to the account service and caches nothing, so each GetDeplymentType call
        /// queries the service again.
        /// </summary>
        private static bool IsDechRds()
        {
            var accountService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.Interface.IAccountService;
            return accountService.IsDechRds();
        }

        /// <summary>
        /// 获取部署类型
        /// </summary>
        /// <returns></returns>
        public static string GetDeplymentType()
        {
            // A dedicated cloud host overrides whatever deployment value is stored.
            if (IsDechRds())
            {
                return "dedicatedcloudhost";
            }
            // Otherwise returns the stored "deployment" value exactly as the crypto service gives
            // it.
            return (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.AppCrypto.Interface.IAppCrypto).Fetch("deployment");
        }

        /// <summary>
        /// 获取当前产品的特殊版本类型代码
        /// </summary>
        /// <returns>返回特殊版本类型代码（小写），默认不区分的为空</returns>
        public static string GetSpecialEditionType()
        {
            var info = ServiceFactory.getService() as IBuildInfo;
            var bi = info.GetProductBuildInfo();
            var prodp = bi.ProductFlag;
            // Convert.ToString turns a null edition into an empty string, so callers get "" for
            // the default edition.
            var strSpeEdi = Convert.ToString(bi.SpecialEdition).ToLower();
            // Logs at Warn level on every call, so each call by a caller adds a log line.
            log.Warn("获取当前版本GetSpecialEditionType_" + strSpeEdi);
            return strSpeEdi;
        }

        /// <summary>
        /// 用功能启用账套年度对AccInformationDTO进行赋值
        /// </summary>
        /// <param name="functionEnable"></param>
        /// <param name="PDs"></param>
        public static void InitFunctionEnablePeriod(ref IList<AccountInfo.DTO.AccInformationDTO> functionEnable, IList<PeriodSetting.DTO.PeriodDTO> PDs)
        {
            // The Gold entry supplies Duration, which selects the enable period.
            AccountStruct account = (AccountStruct)AccountValue.GetAccount(AccountEnum.Gold);
            PeriodSetting.DTO.PeriodDTO functionEnablePeriod = new PeriodSetting.DTO.PeriodDTO();
            // The first period whose CurrentPeriod equals Duration wins; with no match, the fresh
            // PeriodDTO created above is used.
            foreach (PeriodSetting.DTO.PeriodDTO PD in PDs)
            {
                if (PD.CurrentPeriod == account.Duration)
                {
                    functionEnablePeriod = PD;
                    break;
                }
            }

            // Every row receives the same PeriodDTO instance and its ID. The list is changed in
            // place, and the ref parameter itself is never reassigned.
            for (int i = 0; i < functionEnable.Count; i++)
            {
                functionEnable[i].EnablePeriod = functionEnablePeriod;
                // ID is read through the Domains DTO base type; when no period matched, it is the
                // ID of the newly created PeriodDTO.
                functionEnable[i].idEnablePeriod = ((Ufida.T.EAP.Domains.DTO)functionEnablePeriod).ID;
            }
        }

    }
}
