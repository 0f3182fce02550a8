// Stand-in for the namespace Ufida.T.EAP.WF.Interface.WebService, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.WF.Interface.WebService
{
    internal static class NamespaceAnchor
    {
    }
}
