// Stand-in for Ufida.T.BAP.Web.Base.SubsystemsSection, the platform's configuration of its subsystems (each with its
// modules and their controllers), which no part holds.
using System.Collections.Generic;

namespace Ufida.T.BAP.Web.Base
{
    public class SubsystemsSection
    {
        public SubsystemsSection()
        {
            Subsystems = new Dictionary<string, Ufida.T.BAP.Web.Config.SubsystemElement>();
        }

        public Dictionary<string, Ufida.T.BAP.Web.Config.SubsystemElement> Subsystems { get; set; }
    }
}
