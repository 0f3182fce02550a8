// Stand-in for the namespace Ufida.T.EAP.Util, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Util
{
    internal static class NamespaceAnchor
    {
    }
}
