// Stand-in for the namespace Ufida.T.WF.BP.WF.Simulator, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.WF.BP.WF.Simulator
{
    internal static class NamespaceAnchor
    {
    }
}
