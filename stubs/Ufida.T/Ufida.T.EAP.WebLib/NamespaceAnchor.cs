// Stand-in for the namespace Ufida.T.EAP.WebLib, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.WebLib
{
    internal static class NamespaceAnchor
    {
    }
}
