// Stand-in for the namespace Ufida.T.EAP.MDP.Pub, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.MDP.Pub
{
    internal static class NamespaceAnchor
    {
    }
}
