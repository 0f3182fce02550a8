// Stand-in for the namespace Ufida.T.Pattern.Lib.Base.Exceptions, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Pattern.Lib.Base.Exceptions
{
    internal static class NamespaceAnchor
    {
    }
}
