// Stand-in for the namespace Ufida.T.EAP.Persistent, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Persistent
{
    internal static class NamespaceAnchor
    {
    }
}
