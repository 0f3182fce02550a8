// Stand-in for the namespace Ufida.T.BAP.Base.BE, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Base.BE
{
    internal static class NamespaceAnchor
    {
    }
}
