// Stand-in for the namespace Ufida.T.SM.Base.AF, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Base.AF
{
    internal static class NamespaceAnchor
    {
    }
}
