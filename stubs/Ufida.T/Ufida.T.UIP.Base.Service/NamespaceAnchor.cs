// Stand-in for the namespace Ufida.T.UIP.Base.Service, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.Base.Service
{
    internal static class NamespaceAnchor
    {
    }
}
