// Stand-in for the namespace Ufida.T.EAP.MDD.Common, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.MDD.Common
{
    internal static class NamespaceAnchor
    {
    }
}
