// Stand-in for the namespace Ufida.T.BAP.Foundation.Unit.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Foundation.Unit.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
