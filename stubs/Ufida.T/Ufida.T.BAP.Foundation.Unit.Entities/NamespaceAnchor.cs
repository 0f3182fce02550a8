// Stand-in for the namespace Ufida.T.BAP.Foundation.Unit.Entities, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Foundation.Unit.Entities
{
    internal static class NamespaceAnchor
    {
    }
}
