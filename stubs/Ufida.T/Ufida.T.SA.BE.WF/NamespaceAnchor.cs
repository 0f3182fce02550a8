// Stand-in for the namespace Ufida.T.SA.BE.WF, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.BE.WF
{
    internal static class NamespaceAnchor
    {
    }
}
