// Stand-in for the namespace Ufida.T.SCM.Interface.ExactInventoryCost, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.Interface.ExactInventoryCost
{
    internal static class NamespaceAnchor
    {
    }
}
