// Stand-in for Ufida.T.UIP.Util.PagePreConditionManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP.Util
{
    public class PagePreConditionManager
    {
        /// <summary>A page opens from its menu only for a user who holds the menu's function: else a refusal that names
        /// the menu code (the function right service keeps the rights that were granted).</summary>
        public void Validate(string requestUrl, string menuCode)
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            var rights = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IHoldFunctionAuthService>();
            if (user == null || !rights.IsHasAuth(user.UserID, menuCode, "Read"))
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("NoFunctionAuth", (object)menuCode);
            }
        }

        public static string OnbeforcreatetabTemplate { get; set; }
    }
}
