// Stand-in for the namespace Ufida.T.SM.Organization.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Organization.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
