// Stand-in for the namespace Ufida.T.QM.Interface.OutSide, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.QM.Interface.OutSide
{
    internal static class NamespaceAnchor
    {
    }
}
