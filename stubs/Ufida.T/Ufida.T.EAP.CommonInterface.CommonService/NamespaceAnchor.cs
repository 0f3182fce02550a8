// Stand-in for the namespace Ufida.T.EAP.CommonInterface.CommonService, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.CommonInterface.CommonService
{
    internal static class NamespaceAnchor
    {
    }
}
