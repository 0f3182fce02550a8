// Stand-in for the namespace Ufida.T.SA.Base.Component, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.Base.Component
{
    internal static class NamespaceAnchor
    {
    }
}
