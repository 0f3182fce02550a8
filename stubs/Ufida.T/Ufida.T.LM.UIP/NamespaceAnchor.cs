// Stand-in for the namespace Ufida.T.LM.UIP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.LM.UIP
{
    internal static class NamespaceAnchor
    {
    }
}
