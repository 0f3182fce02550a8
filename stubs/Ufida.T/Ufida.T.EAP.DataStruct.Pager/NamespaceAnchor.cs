// Stand-in for the namespace Ufida.T.EAP.DataStruct.Pager, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataStruct.Pager
{
    internal static class NamespaceAnchor
    {
    }
}
