// Stand-in for the namespace Ufida.T.SM.IM.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.IM.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
