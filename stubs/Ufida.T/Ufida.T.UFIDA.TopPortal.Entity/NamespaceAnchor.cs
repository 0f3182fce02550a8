// Stand-in for the namespace Ufida.T.UFIDA.TopPortal.Entity, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UFIDA.TopPortal.Entity
{
    internal static class NamespaceAnchor
    {
    }
}
