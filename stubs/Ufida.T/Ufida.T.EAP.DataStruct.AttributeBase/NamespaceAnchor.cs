// Stand-in for the namespace Ufida.T.EAP.DataStruct.AttributeBase, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataStruct.AttributeBase
{
    internal static class NamespaceAnchor
    {
    }
}
