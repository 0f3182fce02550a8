// Stand-in for Ufida.T.EAP.Aop.ReverserInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class ReverserInfo
    {
        public static dynamic Direction { get; set; }
    }
}
