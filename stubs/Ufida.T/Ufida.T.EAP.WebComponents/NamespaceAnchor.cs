// Stand-in for the namespace Ufida.T.EAP.WebComponents, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.WebComponents
{
    internal static class NamespaceAnchor
    {
    }
}
