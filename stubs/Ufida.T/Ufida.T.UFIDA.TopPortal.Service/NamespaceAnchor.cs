// Stand-in for the namespace Ufida.T.UFIDA.TopPortal.Service, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UFIDA.TopPortal.Service
{
    internal static class NamespaceAnchor
    {
    }
}
