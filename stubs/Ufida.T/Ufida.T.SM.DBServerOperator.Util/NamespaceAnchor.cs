// Stand-in for the namespace Ufida.T.SM.DBServerOperator.Util, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.DBServerOperator.Util
{
    internal static class NamespaceAnchor
    {
    }
}
