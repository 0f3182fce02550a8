// Stand-in for the namespace Ufida.T.EAP.BusinessRule.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.BusinessRule.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
