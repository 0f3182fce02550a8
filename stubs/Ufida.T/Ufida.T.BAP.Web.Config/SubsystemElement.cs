// Stand-in for Ufida.T.BAP.Web.Config.SubsystemElement, which no part holds: written from its callers.

namespace Ufida.T.BAP.Web.Config
{
    public class SubsystemElement
    {
    }
}
