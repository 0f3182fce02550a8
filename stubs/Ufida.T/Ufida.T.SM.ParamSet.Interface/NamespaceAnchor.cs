// Stand-in for the namespace Ufida.T.SM.ParamSet.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.ParamSet.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
