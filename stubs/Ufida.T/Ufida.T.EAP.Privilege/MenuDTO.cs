// Stand-in for Ufida.T.EAP.Privilege.MenuDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege
{
    public class MenuDTO
    {
        public string RequestUrl { get; set; }
        public string Name { get; set; }
    }
}
