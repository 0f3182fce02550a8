// Stand-in for the namespace Ufida.T.EAP.SystemObject.BapMeta, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.SystemObject.BapMeta
{
    internal static class NamespaceAnchor
    {
    }
}
