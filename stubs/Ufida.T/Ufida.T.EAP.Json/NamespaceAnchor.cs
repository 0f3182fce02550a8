// Stand-in for the namespace Ufida.T.EAP.Json, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Json
{
    internal static class NamespaceAnchor
    {
    }
}
