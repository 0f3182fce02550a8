// Stand-in for the namespace Ufida.T.EAP.Util.UserConfigs.WebComponent, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Util.UserConfigs.WebComponent
{
    internal static class NamespaceAnchor
    {
    }
}
