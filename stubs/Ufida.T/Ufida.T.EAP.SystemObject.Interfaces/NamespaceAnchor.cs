// Stand-in for the namespace Ufida.T.EAP.SystemObject.Interfaces, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.SystemObject.Interfaces
{
    internal static class NamespaceAnchor
    {
    }
}
