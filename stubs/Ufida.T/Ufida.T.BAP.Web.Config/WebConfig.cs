// Stand-in for Ufida.T.BAP.Web.Config.WebConfig, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Config
{
    public class WebConfig
    {
        /// <summary>The platform's subsystem configuration, which no part holds: a section with none.</summary>
        public static Ufida.T.BAP.Web.Base.SubsystemsSection GetSubsystemSectionByDB(string sysId, string mid, string viewName)
        {
            return new Ufida.T.BAP.Web.Base.SubsystemsSection();
        }

        public static Ufida.T.BAP.Web.Base.SubsystemsSection GetSubsystemSection()
        {
            return new Ufida.T.BAP.Web.Base.SubsystemsSection();
        }
    }
}
