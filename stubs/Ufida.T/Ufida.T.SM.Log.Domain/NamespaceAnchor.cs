// Stand-in for the namespace Ufida.T.SM.Log.Domain, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Log.Domain
{
    internal static class NamespaceAnchor
    {
    }
}
