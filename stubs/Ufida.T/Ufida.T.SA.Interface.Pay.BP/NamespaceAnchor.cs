// Stand-in for the namespace Ufida.T.SA.Interface.Pay.BP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.Interface.Pay.BP
{
    internal static class NamespaceAnchor
    {
    }
}
