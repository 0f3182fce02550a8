// Stand-in for the namespace Ufida.T.SM.AccountOption.DefaultOption, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.AccountOption.DefaultOption
{
    internal static class NamespaceAnchor
    {
    }
}
