// Stand-in for the namespace Ufida.T.EAP.Print.DTO.DataSource, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Print.DTO.DataSource
{
    internal static class NamespaceAnchor
    {
    }
}
