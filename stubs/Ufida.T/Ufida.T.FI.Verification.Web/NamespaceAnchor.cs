// Stand-in for the namespace Ufida.T.FI.Verification.Web, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.FI.Verification.Web
{
    internal static class NamespaceAnchor
    {
    }
}
