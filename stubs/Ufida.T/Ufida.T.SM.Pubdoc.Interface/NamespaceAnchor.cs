// Stand-in for the namespace Ufida.T.SM.Pubdoc.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Pubdoc.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
