// Stand-in for the namespace Ufida.T.AA.BE.Masterdata, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.BE.Masterdata
{
    internal static class NamespaceAnchor
    {
    }
}
