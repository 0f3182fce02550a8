// Stand-in for the namespace Ufida.T.EAP.RWS.SA.Data, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.RWS.SA.Data
{
    internal static class NamespaceAnchor
    {
    }
}
