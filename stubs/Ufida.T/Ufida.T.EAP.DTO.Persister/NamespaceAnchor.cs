// Stand-in for the namespace Ufida.T.EAP.DTO.Persister, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DTO.Persister
{
    internal static class NamespaceAnchor
    {
    }
}
