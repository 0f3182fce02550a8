// Stand-in for the namespace Ufida.T.AccountManage.Service, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AccountManage.Service
{
    internal static class NamespaceAnchor
    {
    }
}
