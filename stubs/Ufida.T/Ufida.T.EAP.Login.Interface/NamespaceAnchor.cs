// Stand-in for the namespace Ufida.T.EAP.Login.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Login.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
