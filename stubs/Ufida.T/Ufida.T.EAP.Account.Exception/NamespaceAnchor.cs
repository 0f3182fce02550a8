// Stand-in for the namespace Ufida.T.EAP.Account.Exception, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Account.Exception
{
    internal static class NamespaceAnchor
    {
    }
}
