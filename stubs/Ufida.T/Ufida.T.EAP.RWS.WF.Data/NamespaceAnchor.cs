// Stand-in for the namespace Ufida.T.EAP.RWS.WF.Data, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.RWS.WF.Data
{
    internal static class NamespaceAnchor
    {
    }
}
