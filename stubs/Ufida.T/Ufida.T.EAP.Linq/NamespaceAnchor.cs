// Stand-in for the namespace Ufida.T.EAP.Linq, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Linq
{
    internal static class NamespaceAnchor
    {
    }
}
