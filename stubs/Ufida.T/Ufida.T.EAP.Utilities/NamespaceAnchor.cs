// Stand-in for the namespace Ufida.T.EAP.Utilities, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Utilities
{
    internal static class NamespaceAnchor
    {
    }
}
