// Stand-in for the namespace Ufida.T.LM.Interface.BP.NewLogistics, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.LM.Interface.BP.NewLogistics
{
    internal static class NamespaceAnchor
    {
    }
}
