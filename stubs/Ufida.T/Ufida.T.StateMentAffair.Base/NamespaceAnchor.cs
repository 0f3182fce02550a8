// Stand-in for the namespace Ufida.T.StateMentAffair.Base, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.StateMentAffair.Base
{
    internal static class NamespaceAnchor
    {
    }
}
