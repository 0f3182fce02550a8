// Stand-in for the namespace Ufida.T.EAP.MDF, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.MDF
{
    internal static class NamespaceAnchor
    {
    }
}
