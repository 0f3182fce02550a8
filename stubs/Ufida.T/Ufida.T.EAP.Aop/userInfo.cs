// Stand-in for Ufida.T.EAP.Aop.userInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class userInfo
    {
        public static string DataSource { get; set; }
        public static string UserID { get; set; }
    }
}
