// Stand-in for the namespace Ufida.T.SM.AccountInfo.ServiceInterface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.AccountInfo.ServiceInterface
{
    internal static class NamespaceAnchor
    {
    }
}
