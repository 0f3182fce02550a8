// Stand-in for the namespace Ufida.T.SM.Interface.Account, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Interface.Account
{
    internal static class NamespaceAnchor
    {
    }
}
