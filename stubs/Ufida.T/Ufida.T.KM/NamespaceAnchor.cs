// Stand-in for the namespace Ufida.T.KM, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.KM
{
    internal static class NamespaceAnchor
    {
    }
}
