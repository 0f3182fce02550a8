// Stand-in for the namespace Ufida.T.EAP.VServices, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.VServices
{
    internal static class NamespaceAnchor
    {
    }
}
