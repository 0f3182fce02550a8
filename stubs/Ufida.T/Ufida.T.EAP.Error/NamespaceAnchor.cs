// Stand-in for the namespace Ufida.T.EAP.Error, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Error
{
    internal static class NamespaceAnchor
    {
    }
}
