// Stand-in for the namespace Ufida.T.BAP.Base.Util.Task, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Base.Util.Task
{
    internal static class NamespaceAnchor
    {
    }
}
