// Stand-in for the namespace Ufida.T.LM.BE, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.LM.BE
{
    internal static class NamespaceAnchor
    {
    }
}
