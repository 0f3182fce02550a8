// Stand-in for the namespace Ufida.T.Contract.BP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Contract.BP
{
    internal static class NamespaceAnchor
    {
    }
}
