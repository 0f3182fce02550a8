// Stand-in for the namespace Ufida.T.LM.Interface.BP.LogisticsMoudle, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.LM.Interface.BP.LogisticsMoudle
{
    internal static class NamespaceAnchor
    {
    }
}
