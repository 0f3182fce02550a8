// Stand-in for the namespace Ufida.T.Core.Calculator, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Core.Calculator
{
    internal static class NamespaceAnchor
    {
    }
}
