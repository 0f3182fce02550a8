// Stand-in for the namespace Ufida.T.EAP.SystemInfo.Log, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.SystemInfo.Log
{
    internal static class NamespaceAnchor
    {
    }
}
