// Stand-in for the namespace Ufida.T.EAP.BpPhaseRuntimePCActivity, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.BpPhaseRuntimePCActivity
{
    internal static class NamespaceAnchor
    {
    }
}
