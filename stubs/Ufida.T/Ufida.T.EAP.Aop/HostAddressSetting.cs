// Stand-in for Ufida.T.EAP.Aop.HostAddressSetting, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class HostAddressSetting
    {
        public bool IsFixIP { get; set; }
        public bool IsDynDomainName { get; set; }
        public string DomainName { get; set; }
        public string Name { get; set; }
    }
}
