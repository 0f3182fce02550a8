// Stand-in for the namespace Ufida.T.PBC.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.PBC.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
