// Stand-in for the namespace Ufida.T.AA.Interface.MB, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.Interface.MB
{
    internal static class NamespaceAnchor
    {
    }
}
