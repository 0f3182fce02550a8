// Stand-in for Ufida.T.BAP.Web.Config.ModuleElement, one module of the platform's configuration: its controllers.
using System.Collections.Generic;

namespace Ufida.T.BAP.Web.Config
{
    public class ModuleElement
    {
        public ModuleElement()
        {
            Controllers = new ControllerElementCollection();
        }

        public ControllerElementCollection Controllers { get; set; }
    }
}
