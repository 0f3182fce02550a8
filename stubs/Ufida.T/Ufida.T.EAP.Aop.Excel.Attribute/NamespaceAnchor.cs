// Stand-in for the namespace Ufida.T.EAP.Aop.Excel.Attribute, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Aop.Excel.Attribute
{
    internal static class NamespaceAnchor
    {
    }
}
