// Stand-in for Ufida.T.EAP.Aop.PatchBuildInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class PatchBuildInfo
    {
        public string PatchVersion { get; set; }
    }
}
