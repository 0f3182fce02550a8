// Stand-in for the namespace Ufida.T.Util.CommonFun.AOP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Util.CommonFun.AOP
{
    internal static class NamespaceAnchor
    {
    }
}
