// Stand-in for the namespace Ufida.T.EAP.SystemObject.Common, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.SystemObject.Common
{
    internal static class NamespaceAnchor
    {
    }
}
