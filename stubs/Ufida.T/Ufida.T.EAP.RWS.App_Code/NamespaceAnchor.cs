// Stand-in for the namespace Ufida.T.EAP.RWS.App_Code, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.RWS.App_Code
{
    internal static class NamespaceAnchor
    {
    }
}
