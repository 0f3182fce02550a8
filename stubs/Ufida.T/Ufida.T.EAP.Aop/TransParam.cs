// Stand-in for Ufida.T.EAP.Aop.TransParam, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class TransParam
    {
        public bool IsCloudPrint { get; set; }
        public string Async { get; set; }
        public string TaskID { get; set; }
        public dynamic PrintClass { get; set; }
    }
}
