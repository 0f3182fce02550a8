// Stand-in for the namespace Ufida.T.UA.SA.Processor, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.SA.Processor
{
    internal static class NamespaceAnchor
    {
    }
}
