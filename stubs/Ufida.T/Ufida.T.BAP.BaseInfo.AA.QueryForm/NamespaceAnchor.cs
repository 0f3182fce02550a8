// Stand-in for the namespace Ufida.T.BAP.BaseInfo.AA.QueryForm, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.BaseInfo.AA.QueryForm
{
    internal static class NamespaceAnchor
    {
    }
}
