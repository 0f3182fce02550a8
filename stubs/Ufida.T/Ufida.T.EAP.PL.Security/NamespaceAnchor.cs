// Stand-in for the namespace Ufida.T.EAP.PL.Security, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.PL.Security
{
    internal static class NamespaceAnchor
    {
    }
}
