// Stand-in for the namespace Ufida.T.EAP.DTOPersister.OperatorStrategy, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DTOPersister.OperatorStrategy
{
    internal static class NamespaceAnchor
    {
    }
}
