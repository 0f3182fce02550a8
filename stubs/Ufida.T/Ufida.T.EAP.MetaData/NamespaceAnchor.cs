// Stand-in for the namespace Ufida.T.EAP.MetaData, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.MetaData
{
    internal static class NamespaceAnchor
    {
    }
}
