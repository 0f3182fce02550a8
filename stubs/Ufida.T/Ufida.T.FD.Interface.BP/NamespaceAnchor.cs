// Stand-in for the namespace Ufida.T.FD.Interface.BP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.FD.Interface.BP
{
    internal static class NamespaceAnchor
    {
    }
}
