// Stand-in for the namespace Ufida.T.EAP.Print.PrintDTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Print.PrintDTO
{
    internal static class NamespaceAnchor
    {
    }
}
