// Stand-in for the namespace Ufida.T.EAP.ObjectTracking, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.ObjectTracking
{
    internal static class NamespaceAnchor
    {
    }
}
