// Stand-in for the namespace Ufida.T.EAP.Tools, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Tools
{
    internal static class NamespaceAnchor
    {
    }
}
