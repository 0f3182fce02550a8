// Stand-in for the namespace Ufida.T.SM.Interface.AccountOption, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Interface.AccountOption
{
    internal static class NamespaceAnchor
    {
    }
}
