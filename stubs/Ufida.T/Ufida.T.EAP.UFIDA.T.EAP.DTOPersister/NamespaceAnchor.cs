// Stand-in for the namespace Ufida.T.EAP.UFIDA.T.EAP.DTOPersister, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.UFIDA.T.EAP.DTOPersister
{
    internal static class NamespaceAnchor
    {
    }
}
