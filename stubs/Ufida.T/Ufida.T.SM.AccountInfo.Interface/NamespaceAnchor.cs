// Stand-in for the namespace Ufida.T.SM.AccountInfo.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.AccountInfo.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
