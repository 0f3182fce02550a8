// Stand-in for Ufida.T.EAP.Aop.CurrentUserInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class CurrentUserInfo
    {
        public static bool IsLogin { get; set; }
        public static string TenantId { get; set; }
    }
}
