// Stand-in for the namespace Ufida.T.EAP.AccountUpdate, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.AccountUpdate
{
    internal static class NamespaceAnchor
    {
    }
}
