// Stand-in for the namespace Ufida.T.EAP.Payload, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Payload
{
    internal static class NamespaceAnchor
    {
    }
}
