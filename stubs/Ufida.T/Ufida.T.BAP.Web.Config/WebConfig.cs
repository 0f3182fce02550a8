// Stand-in for Ufida.T.BAP.Web.Config.WebConfig, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Config
{
    public class WebConfig
    {
        public static Ufida.T.BAP.Web.Base.SubsystemsSection GetSubsystemSectionByDB(string sysId, string mid, string viewName)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.BAP.Web.Base.SubsystemsSection GetSubsystemSection()
        {
            throw new NotImplementedException();
        }
    }
}
