// Stand-in for the namespace Ufida.T.Process.Base.Exception, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Process.Base.Exception
{
    internal static class NamespaceAnchor
    {
    }
}
