// Stand-in for the namespace Ufida.T.EAP.BusinessRule.Base, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.BusinessRule.Base
{
    internal static class NamespaceAnchor
    {
    }
}
