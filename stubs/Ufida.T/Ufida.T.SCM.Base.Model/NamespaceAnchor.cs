// Stand-in for the namespace Ufida.T.SCM.Base.Model, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.Base.Model
{
    internal static class NamespaceAnchor
    {
    }
}
