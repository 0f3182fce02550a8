/*
 * Restricts pages to account managers. OnLoad asks IUserService whether the current TPContext user
 * is an account manager and throws for anyone else. The exception goes to the handler that
 * ExceptionHandlerFactory picks for it, which handles it on this page. base.OnLoad still runs in
 * either case, and isAccountManager stays readable by subclasses.
 */
using System;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Lanmeria.EAP.RWS.UIP.App_Code
{
    public class PrivilegePageBase : BasePage
    {
        /// <summary>
        /// Both services are resolved through ServiceFactory each time a page instance is
        /// constructed.
        /// </summary>
        protected IUserService userService = (IUserService)ServiceFactory.getService();
        protected IGroupService groupService = (IGroupService)ServiceFactory.getService();
        protected bool isAccountManager;
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                CheckRequest();
            }
            catch (Exception exception)
            {
                ExceptionHandlerFactory.GetExceptionHandler(exception).Handle(this.Page);
            }
            base.OnLoad(e);
        }

        private void CheckRequest()
        {
            var userInfo = (UserInfo)TPContext.Current.User;
            isAccountManager = userService.IsAccountManager(userInfo.UserID);
            if (!isAccountManager)
            {
                throw new Exception("非法操作");
            }
        }

    }
}
