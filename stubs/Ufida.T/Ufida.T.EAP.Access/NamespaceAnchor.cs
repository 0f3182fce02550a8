// Stand-in for the namespace Ufida.T.EAP.Access, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Access
{
    internal static class NamespaceAnchor
    {
    }
}
