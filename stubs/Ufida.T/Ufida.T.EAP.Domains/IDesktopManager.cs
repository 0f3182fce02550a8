// Stand-in for Ufida.T.EAP.Domains.IDesktopManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Domains
{
    public class IDesktopManager
    {
        public static dynamic Instance { get; set; }
    }
}
