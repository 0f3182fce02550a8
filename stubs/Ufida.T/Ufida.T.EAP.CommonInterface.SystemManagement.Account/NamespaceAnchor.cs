// Stand-in for the namespace Ufida.T.EAP.CommonInterface.SystemManagement.Account, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.CommonInterface.SystemManagement.Account
{
    internal static class NamespaceAnchor
    {
    }
}
