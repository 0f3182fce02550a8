// Stand-in for the namespace Ufida.T.EAP.Message.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Message.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
