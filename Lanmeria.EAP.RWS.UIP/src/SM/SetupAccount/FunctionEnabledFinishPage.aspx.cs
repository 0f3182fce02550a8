/*
 * Finishes the function-enable wizard: an ajax call applies the staged settings and records the
 * outcome in session for the client to poll. ToSaveFunctionEnabledSet reads four staged lists from
 * AccountValue and applies them in order: org options, then enabled functions with their option
 * operators and expressions, then hidden options. When anything changed, it clears related caches,
 * logs the operation and resets the staged lists. The outcome goes to the
 * DATA_FunctionEnabled_Result session entry: "true", a partial-success message, or an error
 * message. GetResult reads that entry and ClearResult resets it, and the method's finally block
 * releases the SYS0400 function lock.
 */
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.UIP.SM.Common;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using System.Web;
using Ufida.T.BAP.Base.Util;
using Ufida.T.BAP.Web.ExceptionHandler;
using Ufida.T.BAP.Web.LoggingSample;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct.DataCache;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.WebController;
using Ufida.T.Frameworks.Common;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.CommonInterface;
using Ufida.T.SM.DTO.Account;
using Ufida.T.SM.FunctionEnableSetting.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Interface.AccountOption;
using Ufida.T.UIP.Base.ExceptionHandler;
using AccountValue = Ufida.T.SM.UIP.AccountValue;

namespace Lanmeria.EAP.RWS.UIP.SM.SetupAccount
{
    [AjaxPro.AjaxNamespace("FunctionEnabledFinishPage")]
    public class FunctionEnabledFinishPage : BasePage
    {
        /// <summary>
        /// The click runs parent.Back() and returns false, so the button never posts back; its text
        /// comes from resources in Page_PreLoad.
        /// </summary>
        private readonly Button ButtonPre = new Button()
        {
            CssClass = "btn_normal  big",
            ID = "ButtonPre",
            OnClientClick = "parent.Back();return false;",
            CausesValidation = false
        };
        /// <summary>
        /// Both services are resolved when the page object is constructed, so each request gets
        /// them once.
        /// </summary>
        private IFunctionEnable functionEnableService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IFunctionEnable;
        private IAccountOptionService accountOptionService = (Ufida.T.SM.AccountOption.Interface.IAccountOptionService)Ufida.T.EAP.Aop.ServiceFactory.getService();

        protected override void Page_PreLoad()
        {
            ButtonPre.Text = GetGlobalResourceObject("Account", "Account1292") as string;
            AddControls(new Control[] { ButtonPre });
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Replaces the resource-expression placeholders in the markup with localized text.
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "Resources.Account.Account1276", Text = GetGlobalResourceObject("Account", "Account1276") } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = @"ResourceHelper.GetResourceValue(""Common"",""CommonComplete"")", Text = GetGlobalResourceObject("Common", "CommonComplete") } });

            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(FunctionEnabledFinishPage));
            }
            catch (Exception ex)
            {
                // A registration failure is passed to the exception handler, which renders against
                // this page instead of propagating.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
        }

        private string GetFunctionEnabledStatus(AccInformationDTO function)
        {
            // Asks the function-enable service for the data status of one function, passing 2 as
            // the second argument.
            return (Ufida.T.EAP.Aop.ServiceFactory.getService() as IFunctionEnable).GetDataStatus(function, 2);
        }
        [AjaxPro.AjaxMethod]
        public string ToSaveFunctionEnabledSet()
        {
            // Staged lists: functions to enable, public hidden options, function-public hidden
            // options and org options; the last three are null-checked before use.
            System.Collections.Generic.IList<AccInformationDTO> functions = AccountValue.GetAccount(Ufida.T.SM.DTO.Account.AccountEnum.Function);
            System.Collections.Generic.IList<AccInformationDTO> publicHides = AccountValue.GetAccount(Ufida.T.SM.DTO.Account.AccountEnum.Public);
            System.Collections.Generic.IList<AccInformationDTO> functionHides = AccountValue.GetAccount(Ufida.T.SM.DTO.Account.AccountEnum.FounctionPublic);
            System.Collections.Generic.IList<AccInformationDTO> orgHides = AccountValue.GetAccount(Ufida.T.SM.DTO.Account.AccountEnum.Org);
            System.Collections.Generic.IList<AccInformationDTO> hides = new System.Collections.Generic.List<AccInformationDTO>();
            System.Collections.Generic.IList<AccInformationDTO> options = new System.Collections.Generic.List<AccInformationDTO>();
            System.Collections.Generic.IList<string> optionsCheckResult = new System.Collections.Generic.List<string>();

            try
            {

                if (orgHides != null)
                {
                    foreach (AccInformationDTO accInformation in orgHides)
                    {
                        options.Add(accInformation);
                    }
                }

                // options holds the org entries. AccountCodingLevelItemLength also gets
                // UpdateForCreateAccount against the session user's data source, while every other
                // entry only gets UpdateAccInformation.
                if (options.Count > 0)
                {
                    foreach (AccInformationDTO each in options)
                    {
                        if (each.Name.Equals("AccountCodingLevelItemLength", StringComparison.OrdinalIgnoreCase))
                        {
                            accountOptionService.UpdateAccInformation(each);
                            accountOptionService.UpdateForCreateAccount(each, SessionStateManager.GetSession<Ufida.T.EAP.DataStruct.Context.UserInfo>("UserInfo").DataSource);
                        }
                        else
                        {
                            accountOptionService.UpdateAccInformation(each);
                        }
                    }
                }

                // Order for enabled functions: save the functions, run the option operators,
                // evaluate each function's expressions, run the operators by function, run the
                // option operators again, then the SQL operations. Only the two
                // ExecuteOptionOperator calls have their errors logged and skipped; any other
                // failure jumps to the outer catch.
                if (functions.Count > 0)
                {
                    functionEnableService.Updates(functions);
                    try
                    {
                        (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IOptExpressionService).ExecuteOptionOperator();
                    }
                    catch (Exception ex)
                    {
                        UIPLogManager.Log(ex.Message);
                    }
                    foreach (AccInformationDTO each in functions)
                    {
                        (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IOptExpressionService).ExcuteOptExpressions(each);
                    }
                    functionEnableService.ExcuteOptionsOperatorByFunction(functions);
                    try
                    {
                        (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IOptExpressionService).ExecuteOptionOperator();
                    }
                    catch (Exception ex)
                    {
                        UIPLogManager.Log(ex.Message);
                    }
                    functionEnableService.ExcuteOptionsSqlOperationByFunction(functions);
                }

                if (functionHides != null)
                {
                    foreach (AccInformationDTO each in functionHides)
                    {
                        hides.Add(each);
                    }
                }

                if (publicHides != null)
                {
                    foreach (AccInformationDTO each in publicHides)
                    {
                        foreach (AccInformationDTO AccInformationDTO in functions)
                        {
                            hides.Add(each);
                        }
                    }
                }


                // Hidden options use the same coding-level special case, but other entries go
                // through Update rather than UpdateAccInformation; afterwards operators and
                // expressions run once for the whole hidden list.
                if (hides.Count > 0)
                {
                    foreach (AccInformationDTO each in hides)
                    {
                        if (each.Name.Equals("AccountCodingLevelItemLength", StringComparison.OrdinalIgnoreCase))
                        {
                            accountOptionService.UpdateAccInformation(each);
                            accountOptionService.UpdateForCreateAccount(each, SessionStateManager.GetSession<Ufida.T.EAP.DataStruct.Context.UserInfo>("UserInfo").DataSource);
                        }
                        else
                        {
                            accountOptionService.Update(each);
                        }
                    }
                    (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IOptExpressionService).ExecuteOptionOperator();
                    (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IOptExpressionService).ExcuteOptExpressions(hides);
                }

                if (options.Count > 0)
                {
                    (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IOptExpressionService).ExecuteOptionOperator();
                    (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IOptExpressionService).ExcuteOptExpressions(options);
                }

                // The enabled functions are also written through the system account-information
                // service as a List.
                List<AccInformationDTO> acclistDto = new List<AccInformationDTO>();
                foreach (AccInformationDTO each in functions)
                {
                    acclistDto.Add(each);
                }
                (Ufida.T.EAP.Aop.ServiceFactory.getService() as ISYSAccInformationService).Update(acclistDto);

                // The success marker is written before cache clean-up, so a failure in the steps
                // below replaces it in the catch block.
                TPContext.Current.Session["DATA_FunctionEnabled_Result"] = "true";

                // Clean-up runs only when something was applied. Saving null into the four
                // AccountValue slots clears the staged lists that were read at the top.
                if (functions.Count > 0 || hides.Count > 0 || options.Count > 0)
                {
                    Ufida.T.EAP.DataStruct.Context.UserInfo userInfo = (Ufida.T.EAP.DataStruct.Context.UserInfo)TPContext.Current.User;
                    (Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccountOptionService).ClearAccountInfoCache(userInfo.DataSource);
                    VoucherHelper.Refresh();
                    AjaxEnumService.Refresh();
                    DropDownColumnSetCache.dicCacheRefDropDownGridColumns.Clear();

                    (Ufida.T.EAP.Aop.ServiceFactory.getService() as IPrivilegeCacheService).ClearPrivilegeCache(userInfo.DataSource);
                    (Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccountOptionService).SynCache();
                    (Ufida.T.EAP.Aop.ServiceFactory.getService() as IOperationLogService).AddLog(Ufida.T.EAP.CommonDTO.BringType.System, "SYS", "SYS0400", "功能启用", Ufida.T.EAP.CommonDTO.Status.Success, string.Empty, string.Empty);
                    AccountValue.SaveAccount(Ufida.T.SM.DTO.Account.AccountEnum.Function, null);
                    AccountValue.SaveAccount(Ufida.T.SM.DTO.Account.AccountEnum.Public, null);
                    AccountValue.SaveAccount(Ufida.T.SM.DTO.Account.AccountEnum.FounctionPublic, null);
                    AccountValue.SaveAccount(Ufida.T.SM.DTO.Account.AccountEnum.Org, null);
                }
                // A failure of the archive sync is ignored and does not change the saved result.
                try
                {
                    (ServiceFactory.getService() as Ufida.T.AA.Interface.ISyncDataCommonService).NewSingleArchiveSyncTableAllSolution("AccInformationDTO");
                }
                catch (Exception)
                {
                }
            }
            catch (Exception exception)
            {
                // A BusinessException with code CreateCount_WhenErrorGoOn counts as a partial
                // success: each variable is appended after the header with a <BR>, e.g. variables
                // "x" and "y" give the header followed by "x<BR>y<BR>". Any other exception yields
                // the message from ExceptionHandlerEngine. Both results are stored in session and
                // returned.
                if (exception is BusinessException)
                {
                    BusinessException bException = exception as BusinessException;
                    if (bException != null && bException.ErrorCode == "CreateCount_WhenErrorGoOn")
                    {
                        string result = "保存成功。<BR>但是保存中出现如下问题请解决：<BR>";
                        foreach (string var in bException.Variables)
                        {
                            result += var + "<BR>";
                        }
                        TPContext.Current.Session["DATA_FunctionEnabled_Result"] = result;
                        return result;
                    }
                }
                //异常显示
                string message = ExceptionHandlerEngine.GetMessage(exception);
                TPContext.Current.Session["DATA_FunctionEnabled_Result"] = message;
                return message;

            }
            finally
            {
                // Runs on every path, including the early returns in catch, and releases the lock
                // identified by this lock code and function id.
                string fid = "SYS0400";
                string lockcode = "SM/SetupAccount/FunctionEnabledMain.aspx#642:483";
                ((IMutex)Ufida.T.EAP.Aop.ServiceFactory.getService()).LogoutFunction(lockcode, fid);
            }
            // Reached only when no exception was thrown.
            TPContext.Current.Session["DATA_FunctionEnabled_Result"] = "true";
            return "true";
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetResult()
        {
            string result = string.Empty;
            if (TPContext.Current.Session["DATA_FunctionEnabled_Result"] != null)
            {
                result = Convert.ToString(TPContext.Current.Session["DATA_FunctionEnabled_Result"]);
            }
            return result;
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void ClearResult()
        {
            // After this, GetResult returns an empty string until ToSaveFunctionEnabledSet runs
            // again.
            TPContext.Current.Session["DATA_FunctionEnabled_Result"] = null;
        }
    }
}
