// Stand-in for the namespace Ufida.T.EAP.DTOPersister.Persisters, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DTOPersister.Persisters
{
    internal static class NamespaceAnchor
    {
    }
}
