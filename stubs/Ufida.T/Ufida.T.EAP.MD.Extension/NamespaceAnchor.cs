// Stand-in for the namespace Ufida.T.EAP.MD.Extension, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.MD.Extension
{
    internal static class NamespaceAnchor
    {
    }
}
