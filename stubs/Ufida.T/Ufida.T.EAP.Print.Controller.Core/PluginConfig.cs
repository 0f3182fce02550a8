// Stand-in for Ufida.T.EAP.Print.Controller.Core.PluginConfig, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Print.Controller.Core
{
    public class PluginConfig
    {
        public static string GetAttribute(string pluginid, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
