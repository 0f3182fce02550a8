// Stand-in for the namespace Ufida.T.EAP.Security.Interfaces, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Security.Interfaces
{
    internal static class NamespaceAnchor
    {
    }
}
