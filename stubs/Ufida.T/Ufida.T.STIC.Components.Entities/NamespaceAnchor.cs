// Stand-in for the namespace Ufida.T.STIC.Components.Entities, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.STIC.Components.Entities
{
    internal static class NamespaceAnchor
    {
    }
}
