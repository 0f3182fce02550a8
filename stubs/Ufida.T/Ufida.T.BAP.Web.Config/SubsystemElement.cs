// Stand-in for Ufida.T.BAP.Web.Config.SubsystemElement, one subsystem of the platform's configuration: its modules.
using System.Collections.Generic;

namespace Ufida.T.BAP.Web.Config
{
    public class SubsystemElement
    {
        public SubsystemElement()
        {
            Modules = new Dictionary<string, ModuleElement>();
        }

        public Dictionary<string, ModuleElement> Modules { get; set; }
    }
}
