// Stand-in for the namespace Ufida.T.EAP.MetaInfo, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.MetaInfo
{
    internal static class NamespaceAnchor
    {
    }
}
