// Stand-in for the namespace Ufida.T.SA.Interface.ForWF, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.Interface.ForWF
{
    internal static class NamespaceAnchor
    {
    }
}
