// Stand-in for Ufida.T.BAP.Web.Config.ModuleElement, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.BAP.Web.Config
{
    public class ModuleElement
    {
        public List<ControllerElement> Controllers { get; set; }
    }
}
