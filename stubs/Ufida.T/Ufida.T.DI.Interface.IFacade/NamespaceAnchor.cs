// Stand-in for the namespace Ufida.T.DI.Interface.IFacade, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DI.Interface.IFacade
{
    internal static class NamespaceAnchor
    {
    }
}
