// Stand-in for the namespace Ufida.T.EAP.SUP.Utils, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.SUP.Utils
{
    internal static class NamespaceAnchor
    {
    }
}
