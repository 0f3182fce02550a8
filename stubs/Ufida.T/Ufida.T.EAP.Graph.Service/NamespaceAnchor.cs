// Stand-in for the namespace Ufida.T.EAP.Graph.Service, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Graph.Service
{
    internal static class NamespaceAnchor
    {
    }
}
