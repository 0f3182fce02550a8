// Stand-in for the namespace Ufida.T.EAP.Script, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Script
{
    internal static class NamespaceAnchor
    {
    }
}
