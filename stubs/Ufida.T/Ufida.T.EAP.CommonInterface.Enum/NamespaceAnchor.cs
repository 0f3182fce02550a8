// Stand-in for the namespace Ufida.T.EAP.CommonInterface.Enum, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.CommonInterface.Enum
{
    internal static class NamespaceAnchor
    {
    }
}
