// Stand-in for the namespace Ufida.T.BAP.WorkFlow.STARTENGINE.BP.EAP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.WorkFlow.STARTENGINE.BP.EAP
{
    internal static class NamespaceAnchor
    {
    }
}
