// Stand-in for the namespace Ufida.T.BAP.Foundation.Person.Entities, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Foundation.Person.Entities
{
    internal static class NamespaceAnchor
    {
    }
}
