// Stand-in for the namespace Ufida.T.CM.Interface.Constants, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CM.Interface.Constants
{
    internal static class NamespaceAnchor
    {
    }
}
