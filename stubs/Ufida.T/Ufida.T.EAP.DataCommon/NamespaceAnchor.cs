// Stand-in for the namespace Ufida.T.EAP.DataCommon, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataCommon
{
    internal static class NamespaceAnchor
    {
    }
}
