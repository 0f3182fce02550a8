// Stand-in for Ufida.T.EAP.Aop.WFConsts, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class WFConsts
    {
        public static dynamic WFPerformerType { get; set; }
    }
}
