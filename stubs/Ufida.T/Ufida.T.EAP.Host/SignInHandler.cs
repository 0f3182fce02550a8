// Stand-in for the platform's sign-in service, which is not rebuilt: /signin.ashx?user=NAME[&account=NUM] signs the browser
// session in as the user that it names (the user service's user of that name where there is one; "admin", the system's
// administrator, of the ID that the user service keeps for it), without a password;
// [&skin=THEME] sets the session's theme; /signin.ashx?out=1 signs it out.
using System;
using System.Web;
using System.Web.SessionState;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.Interface;

namespace Ufida.T.EAP.Host
{
    public class SignInHandler : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            string name = context.Request.QueryString["user"];
            if (context.Request.QueryString["out"] == "1" || string.IsNullOrEmpty(name))
            {
                TPContext.Current.SetUser(null);
                context.Response.Write("signed out");
                return;
            }
            UserDTO known = ServiceFactory.getService<IUserService>().GetUserByName(name).Find(u => true);
            bool admin = string.Equals(name, "admin", StringComparison.OrdinalIgnoreCase);
            TPContext.Current.SetUser(new UserInfo
            {
                UserID = known != null ? known.ID : admin ? Ufida.T.EAP.Privilege.Service.PrivilegeService.SystemAdministratorId : name,
                UserName = name,
                PersonName = known != null ? known.PersonName : name,
                SessionID = context.Session.SessionID,
                AccountNum = context.Request.QueryString["account"] ?? "001",
                IsLogin = true,
                // The system's administrator is the user named admin, a name that no user of an account set may take.
                IsAdmin = admin,
                // The account set's administrator: the system's administrator, or a user that the user service marks so.
                IsAccountAdmin = admin || known != null && known.IsAdmin,
                LoginDate = DateTime.Now
            });
            // The marketing organisation that the user works in and belongs to: the account set's head office (a user's own
            // organisation isn't kept here); none where the account set has none.
            try
            {
                var user = (UserInfo)TPContext.Current.User;
                user.CurrentMarketOrg = user.BelongMarketOrg = Ufida.T.SCM.Base.SCMSystem.GetCurrentMarketingOrgan();
            }
            catch (Ufida.T.EAP.ErrorInfo.BusinessException)
            {
            }
            // The user's locks of an earlier sign-in end with it.
            ServiceFactory.getService<Ufida.T.EAP.Mutex.Interface.IMutex>().ClearApplyAsUser();
            // The session's theme, which the pages read as the sign-in left it ("Ufida", the pages' own default).
            TPContext.Current.Session["Skin"] = context.Request.QueryString["skin"] ?? "Ufida";
            context.Response.Write("signed in: " + name);
        }
    }
}
