// Stand-in for the namespace Ufida.T.EAP.Company.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Company.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
