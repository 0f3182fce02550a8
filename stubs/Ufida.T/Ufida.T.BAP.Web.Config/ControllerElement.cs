// Stand-in for Ufida.T.BAP.Web.Config.ControllerElement, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Config
{
    public class ControllerElement
    {
        public string Id { get; set; }
        public string ViewName { get; set; }

        public System.Configuration.KeyValueConfigurationCollection ControllerProperties { get; set; } = new System.Configuration.KeyValueConfigurationCollection();
    }
}
