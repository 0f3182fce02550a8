// Stand-in for the namespace Ufida.T.SA.Interface.BE, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.Interface.BE
{
    internal static class NamespaceAnchor
    {
    }
}
