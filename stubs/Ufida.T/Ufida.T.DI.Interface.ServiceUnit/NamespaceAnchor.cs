// Stand-in for the namespace Ufida.T.DI.Interface.ServiceUnit, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DI.Interface.ServiceUnit
{
    internal static class NamespaceAnchor
    {
    }
}
