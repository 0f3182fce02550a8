// Stand-in for the namespace Ufida.T.EAP.BusinessObject.Base, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.BusinessObject.Base
{
    internal static class NamespaceAnchor
    {
    }
}
