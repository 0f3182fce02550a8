// Stand-in for the namespace Ufida.T.DR.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DR.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
