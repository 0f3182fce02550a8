// Stand-in for the namespace Ufida.T.FW.ValueList, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.FW.ValueList
{
    internal static class NamespaceAnchor
    {
    }
}
