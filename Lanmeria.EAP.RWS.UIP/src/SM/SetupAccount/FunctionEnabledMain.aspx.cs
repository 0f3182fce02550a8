/*
 * Drives the step navigation of a multi-step function-enable setup page whose steps are switched
 * in the browser by DivControl. The browser calls GetNextPageNum and GetBackPageNum through
 * AjaxPro with the current step and gets back the step to show. Step 2 (business process) is
 * reached only when an enabled PS entry exists. Step 3 (options) is reached only when one of a
 * fixed set of functions is enabled. Both navigation methods re-read the function list from
 * AccountValue.GetAccount(AccountEnum.MultiOption) on each call and scan it with the same two
 * helpers. Backing out to step 1 calls LoginOutFunctionEnabled, which releases the function
 * through IMutex and then calls AccountValue.RemoveObject.
 */
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using System;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base.Abstractions;
using System.Web.UI.WebControls;
using Ufida.T.SM.AccountInfo.DTO;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.UI;
using Lanmeria.EAP.RWS.Base.Results;
using Ufida.T.FI.AccountOptions.Interface;
using Lanmeria.EAP.RWS.Base.Utilities;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Mutex.Interface;
using Lanmeria.EAP.RWS.Base.Workbench.Results;
using Lanmeria.EAP.RWS.UIP.CommonModule.SetupAccount;
using Ufida.T.RE.Interface;
using AjaxPro;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SM.Login.Interface;
using Ufida.T.EAP.UIP_RWS.Web;
using Ufida.T.UIP.UIData;
using Lanmeria.EAP.RWS.UIP.Common.SetupAccount;
using Ufida.T.FI.Web;
using Ufida.T.EAP.DataStruct;
using Ufida.T.SM.DTO.Account;
using Ufida.T.EAP.Cache.Interface;
using Ufida.T.EAP.VoucherExt.Interface;
using System.Web.UI;
using AccountValue = Ufida.T.SM.UIP.AccountValue;
using OptionsPage = Ufida.T.SM.UIP.OptionsPage;

namespace Lanmeria.EAP.RWS.UIP.SM.SetupAccount
{
    /// <summary>
    /// 功能启用设置设置主页面
    /// </summary>
    [AjaxNamespace("FunctionEnabledMain")]
    public class FunctionEnabledMain : PageAspx
    {
        /// <summary>
        /// 初始化时处理
        /// </summary>
        protected override void Page_PreLoad()
        {
            
        }

        /// <summary>
        /// 页面加载完毕时替换资源文本
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // The Id names the placeholder that receives the text of key Account1461 from the
            // Account global resource file; the result is added before the base method runs.
            context.AddResults(
                new ReplaceTextResult() { Id = "Resources.Account.Account1461", Text = GetGlobalResourceObject("Account", "Account1461") });
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// 初始化页面代码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs outside the IsPostBack check, so the registration happens on every request
            // and the AjaxMethod members below stay callable from the browser.
            Utility_RWS.RegisterTypeForAjax(typeof(FunctionEnabledMain));

            //页面首次加载时显示第一页
            if (!IsPostBack)
            {
                string Script = "<script type='text/javascript'>DivControl('1','0');</script>";
                // The string carries its own script tags because this overload does not add them.
                // The fixed key means the script is registered at most once per request.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "key", Script);
            }
        }
        /// <summary>
        /// 下一页面逻辑
        /// </summary>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public int GetNextPageNum(int pageNum)
        {
            // A null list (no functions kept) passes this check, and the visibility checks find no
            // function in it, so the page number stays unchanged only when the list is non-null
            // and empty.
            IList<AccInformationDTO> accounts = AccountValue.GetAccount(AccountEnum.MultiOption);
            if (accounts != null && accounts.Count == 0)
            {
                return pageNum;
            }
            // Steps 1 and 2 pick a later step from the enabled functions. Any other step just
            // advances by one, e.g. 3 gives 4 and 4 gives 5.
            switch (pageNum)
            {
               
               
                // Example: with OptionsPage.IsTPlusPop true and a Stock entry with Value "1", the
                // first check fails and the second sets 3, so 3 is returned. With neither PS nor
                // any option function enabled, the result is 4.
                case 1:
                    //用户设置了【业务流程】且没有弹出过，下一步进入业务流程设置
                    if ((!OptionsPage.IsTPlusPop) && IsVisibleBusinessProcess(accounts))
                    {
                        pageNum = 2;
                    }
                    //业务流程只需要设置一次，如果设置过业务流程，就直接进入参数设置界面;业务流程没有设置，才判断参数设置是否为空，非空则进入参数设置；为空默认设置值
                    if (pageNum == 1 && IsVisibleOptionPage(accounts))
                    {
                        pageNum = 3;
                    }
                    //如果业务流程已经设置过且判断不进参数设置，则进入初始化数据
                    if (pageNum == 1)
                    {
                        pageNum = 4;
                    }
                    break;
                // Unlike step 1, IsTPlusPop is not consulted here.
                case 2:
                    //判断参数设置是否为空，非空则进入参数设置，为空则初始化
                    if (IsVisibleOptionPage(accounts))
                    {
                        pageNum = 3;
                    }
                    else
                    {
                        pageNum = 4;
                    }
                    break;
                default: pageNum++;
                    break;
            }
            return pageNum;
        }

        /// <summary>
        /// 上一页面逻辑
        /// </summary>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public int GetBackPageNum(int pageNum)
        {
            // The list is fetched again on each call. Unlike GetNextPageNum, an empty list does
            // not return early: both helpers then give false, so steps 3 and 4 fall back to step
            // 1.
            IList<AccInformationDTO> accounts = AccountValue.GetAccount(AccountEnum.MultiOption);
            //参数设置 || 初始化 || 启用账套
            switch (pageNum)
            {
                
                // From step 3 the result is step 2 if an enabled PS entry exists, otherwise step
                // 1, and moving to step 1 also calls LoginOutFunctionEnabled.
                case 3:
                    //判断是否让进入业务流程
                    if (IsVisibleBusinessProcess(accounts))
                    {
                        pageNum = 2;
                    }
                    //业务流程只需要设置一次，如果设置过业务流程
                    if (pageNum == 3)
                    {
                        pageNum = 1;
                        LoginOutFunctionEnabled();
                    }
                    break;
                // Checks run in reverse of the forward path: options (3) first, then PS (2) only
                // when IsTPlusPop is false, then step 1. For example, with only PS enabled and
                // IsTPlusPop false, step 4 goes back to 2.
                case 4:
                    //判断是否让进入参数设置
                    if (IsVisibleOptionPage(accounts))
                    {
                        pageNum = 3;
                    }
                    //判断是否让进入业务流程
                    if (pageNum == 4 && !OptionsPage.IsTPlusPop && IsVisibleBusinessProcess(accounts))
                    {
                        pageNum = 2;
                    }
                    //业务流程只需要设置一次，如果设置过业务流程
                    if (pageNum == 4)
                    {
                        pageNum = 1;
                        LoginOutFunctionEnabled();
                    }
                    break;
                // Any other step moves back one and always calls LoginOutFunctionEnabled, so going
                // from 2 to 1 also logs out.
                default: pageNum--;
                    LoginOutFunctionEnabled();
                    break;
            }
            return pageNum;
        }

        /// <summary>
        /// 判断是否显示参数设置页面：启用了标准供应链、库存、总账、零售、资产等功能时显示
        /// </summary>
        /// <param name="enabledFunctions"></param>
        /// <returns></returns>
        private bool IsVisibleOptionPage(IList<AccInformationDTO> enabledFunctions)
        {
            bool result = false;
            // A null list is scanned as empty. The period-change status is fetched for each entry
            // before its name is checked, so each entry costs one service call.
            foreach (AccInformationDTO funEnabled in enabledFunctions ?? new List<AccInformationDTO>())
            {
                //跳过处于期间切换状态的功能
                if (this.GetFunctionEnabledStatus(funEnabled) == "FunPeriodChange")
                    continue;
                // The first entry with one of these names and Value "1" decides the result and
                // ends the loop. Entries with other names or values are passed over.
                if (funEnabled.Name == "StdAccount" || funEnabled.Name == "StdIERP" || funEnabled.Name == "Stock" || funEnabled.Name == "Ledger" || funEnabled.Name == "Retail" || funEnabled.Name == "Asset" || funEnabled.Name == "TUFO")
                { if (funEnabled.Value == "1")
                    {
                        result = true;

                        //处理零售隐藏
                        if (funEnabled.Name == "Retail")
                        {
                            // Retail counts only when the current user is an admin or IRetail
                            // reports no voucher data. Otherwise the loop ends with false, so
                            // entries after that Retail entry are not examined.
                            result = false;
                             IRetail retailservice = ServiceFactory.getService< IRetail>();
                            if (TPContext.Current.User.IsAdmin)
                            { result = true; break; }
                            if (!retailservice.HasVoucherData())
                            { result = true; break; }
                            break;
                        }
                        break;
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// 获取功能启用的数据状态
        /// </summary>
        private string GetFunctionEnabledStatus(AccInformationDTO function)
        {
            // Passes the entry with the fixed argument 2 and returns the service's status string
            // unchanged. Both callers compare it with "FunPeriodChange".
            return (ServiceFactory.getService() as Ufida.T.SM.FunctionEnableSetting.Interface.IFunctionEnable).GetDataStatus(function, 2);
        }

        /// <summary>
        /// 处理业务流程
        /// </summary>
        /// <param name="enabledFunctions"></param>
        /// <returns></returns>
        private bool IsVisibleBusinessProcess(IList<AccInformationDTO> enabledFunctions)
        {
            bool result = false;
            // Same scan as IsVisibleOptionPage but for PS only: null counts as empty,
            // period-change entries are skipped, and the first PS entry with Value "1" returns
            // true.
            foreach (AccInformationDTO funEnabled in enabledFunctions ?? new List<AccInformationDTO>())
            {
                //跳过处于期间切换状态的功能
                if (this.GetFunctionEnabledStatus(funEnabled) == "FunPeriodChange")
                    continue;

                if (funEnabled.Name == "PS")
                {
                    if (funEnabled.Value == "1")
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 退出功能启用设置
        /// </summary>
        [AjaxPro.AjaxMethod]
        public void LoginOutFunctionEnabled()
        {
            //菜单Code
            string menuCode = "SYS0400";
            //功能启用设置菜单路径
            string menuPath = "CommonPage/SetupAccount/FunctionEnabledSet.aspx#540:450";
            // The function is released through IMutex under this menu path and code before
            // AccountValue.RemoveObject runs. The method is called both from the browser and from
            // GetBackPageNum.
            IMutex service = (IMutex)ServiceFactory.getService();
            service.LogoutFunction(menuPath, menuCode);
            AccountValue.RemoveObject();
        }
    }
}
