// Stand-in for Ufida.T.EAP.Print.Controller.Core.PluginConfig, which no part holds: the settings of the print plug-ins
// (outside printing add-ons) installed on the server. None is installed here, so each setting reads as empty.
namespace Ufida.T.EAP.Print.Controller.Core
{
    public class PluginConfig
    {
        public static string GetAttribute(string pluginid, string p1)
        {
            return string.Empty;
        }
    }
}
