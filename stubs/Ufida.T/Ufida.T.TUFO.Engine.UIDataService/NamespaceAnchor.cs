// Stand-in for the namespace Ufida.T.TUFO.Engine.UIDataService, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.TUFO.Engine.UIDataService
{
    internal static class NamespaceAnchor
    {
    }
}
