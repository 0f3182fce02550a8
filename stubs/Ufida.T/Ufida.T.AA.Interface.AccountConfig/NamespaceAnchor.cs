// Stand-in for the namespace Ufida.T.AA.Interface.AccountConfig, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.Interface.AccountConfig
{
    internal static class NamespaceAnchor
    {
    }
}
