// Stand-in for the namespace Ufida.T.EAP.WF.DTO.Data.Event, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.WF.DTO.Data.Event
{
    internal static class NamespaceAnchor
    {
    }
}
