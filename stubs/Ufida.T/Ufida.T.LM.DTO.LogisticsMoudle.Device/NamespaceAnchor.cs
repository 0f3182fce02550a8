// Stand-in for the namespace Ufida.T.LM.DTO.LogisticsMoudle.Device, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.LM.DTO.LogisticsMoudle.Device
{
    internal static class NamespaceAnchor
    {
    }
}
