// Stand-in for the namespace Ufida.T.LM.Interface.BP.NewPayment, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.LM.Interface.BP.NewPayment
{
    internal static class NamespaceAnchor
    {
    }
}
