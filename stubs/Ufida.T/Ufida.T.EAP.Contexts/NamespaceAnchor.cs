// Stand-in for the namespace Ufida.T.EAP.Contexts, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Contexts
{
    internal static class NamespaceAnchor
    {
    }
}
