// Stand-in for the namespace Ufida.T.SCM.Base.Algorithm.Strategy.Cal, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.Base.Algorithm.Strategy.Cal
{
    internal static class NamespaceAnchor
    {
    }
}
