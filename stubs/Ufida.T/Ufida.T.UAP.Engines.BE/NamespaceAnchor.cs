// Stand-in for the namespace Ufida.T.UAP.Engines.BE, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UAP.Engines.BE
{
    internal static class NamespaceAnchor
    {
    }
}
