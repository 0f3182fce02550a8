// Stand-in for Ufida.T.EAP.Privilege.Interface.MenuDTO, which no part holds: written from its callers.
using System;

using Ufida.T.EAP.Privilege;

namespace Ufida.T.EAP.Privilege.Interface
{
    public class MenuDTO
    {
        public string RequestUrl { get; set; }
        public string Name { get; set; }
    }
}
