// Stand-in for the namespace Ufida.T.EAP.ErrorInformation, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.ErrorInformation
{
    internal static class NamespaceAnchor
    {
    }
}
