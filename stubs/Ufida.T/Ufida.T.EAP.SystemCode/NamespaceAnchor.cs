// Stand-in for the namespace Ufida.T.EAP.SystemCode, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.SystemCode
{
    internal static class NamespaceAnchor
    {
    }
}
