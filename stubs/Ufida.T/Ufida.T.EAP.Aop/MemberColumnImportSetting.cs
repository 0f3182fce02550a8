// Stand-in for Ufida.T.EAP.Aop.MemberColumnImportSetting, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class MemberColumnImportSetting
    {
        public string Title { get; set; }
        public string Name { get; set; }
    }
}
