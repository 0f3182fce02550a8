// Stand-in for the namespace Ufida.T.UA.Jason.SA.Service, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.Jason.SA.Service
{
    internal static class NamespaceAnchor
    {
    }
}
