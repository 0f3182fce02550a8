// Stand-in for the namespace Ufida.T.FI.AccountOptions.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.FI.AccountOptions.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
