// Stand-in for the namespace Ufida.T.EAP.CommonFunction, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.CommonFunction
{
    internal static class NamespaceAnchor
    {
    }
}
