// Stand-in for Ufida.T.EAP.Aop.AMenuParam, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class AMenuParam
    {
        public int id { get; set; }
        public string text { get; set; }
        public int flag { get; set; }
    }
}
