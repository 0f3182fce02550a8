// Stand-in for the namespace Ufida.T.EAP.DataCommon.Util, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataCommon.Util
{
    internal static class NamespaceAnchor
    {
    }
}
