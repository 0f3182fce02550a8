// Stand-in for the namespace Ufida.T.EAP.AopBase.Attribute, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.AopBase.Attribute
{
    internal static class NamespaceAnchor
    {
    }
}
