// Stand-in for the namespace Ufida.T.SA.Interface.Credit, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.Interface.Credit
{
    internal static class NamespaceAnchor
    {
    }
}
