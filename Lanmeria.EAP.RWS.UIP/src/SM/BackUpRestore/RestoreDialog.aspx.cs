/*
 * Opens a restore dialog for a value passed in the "name" request parameter. Page_Load reads that
 * value and closes the window through a startup script when the user is neither an account manager
 * nor an admin. Page_LoadComplete sends the name and a localized resource string to the view as
 * text replacements.
 */
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Privilege.Interface;
using System;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Aop;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Interfaces;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Ufida.T.EAP.Privilege;

namespace Lanmeria.EAP.RWS.UIP.SM.BackUpRestore
{
    public class RestoreDialog : PageAspx
    {
        protected string name = string.Empty;
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.Account.Account1406",
                Text = GetGlobalResourceObject("Account", "Account1406")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "name",
                Text = name
            });
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Request.Params covers the query string, form, cookies and server variables, so
            // "name" may come from any of them.
            name = Convert.ToString(Request.Params["name"]);
            var uInfo = (UserInfo)TPContext.Current.User;
            // The window-closing script is registered only when both checks fail. An account
            // manager or an admin keeps the dialog open.
            if (!IsAccountManager(uInfo))
            {
                if (!uInfo.IsAdmin)
                    ClientScript.RegisterStartupScript(Page.GetType(), "", "<script language=javascript>window.opener=null;window.open('','_self').close();</script>");
            }
        }

        /// <summary>
        ///     检查当前用户是否为账套管理员
        /// </summary>
        private bool IsAccountManager(UserInfo uInfo)
        {
            try
            {
                // A user on the "UFTSystem" data source (matched case-insensitively) is never
                // treated as an account manager. Any exception also yields false, which leaves the
                // IsAdmin check in Page_Load to decide.
                if (string.Equals(uInfo.DataSource, "UFTSystem", StringComparison.OrdinalIgnoreCase))
                    return false;
                var service = (IUserService)ServiceFactory.getService();
                var cUser = service.GetCurrentUser();
                // The check takes the ID of the user the service reports as current, converted to
                // a string, not the uInfo passed in.
                return service.IsAccountManager(cUser.ID.ToString());
            }
            catch
            {
                return false;
            }
        }
    }
}
