// Stand-in for the namespace Ufida.T.UA.OM.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.OM.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
