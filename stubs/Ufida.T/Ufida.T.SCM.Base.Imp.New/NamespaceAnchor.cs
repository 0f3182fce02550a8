// Stand-in for the namespace Ufida.T.SCM.Base.Imp.New, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.Base.Imp.New
{
    internal static class NamespaceAnchor
    {
    }
}
