// Stand-in for the namespace Ufida.T.EAP.Contract.PrintDTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Contract.PrintDTO
{
    internal static class NamespaceAnchor
    {
    }
}
