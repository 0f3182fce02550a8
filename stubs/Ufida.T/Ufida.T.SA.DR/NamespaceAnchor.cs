// Stand-in for the namespace Ufida.T.SA.DR, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.DR
{
    internal static class NamespaceAnchor
    {
    }
}
