// Stand-in for the namespace Ufida.T.EAP.BusinessRule.BE, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.BusinessRule.BE
{
    internal static class NamespaceAnchor
    {
    }
}
