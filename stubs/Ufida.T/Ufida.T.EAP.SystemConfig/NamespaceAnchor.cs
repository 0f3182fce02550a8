// Stand-in for the namespace Ufida.T.EAP.SystemConfig, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.SystemConfig
{
    internal static class NamespaceAnchor
    {
    }
}
