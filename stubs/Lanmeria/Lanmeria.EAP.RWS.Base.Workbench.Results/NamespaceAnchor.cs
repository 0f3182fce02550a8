// Stand-in for the namespace Lanmeria.EAP.RWS.Base.Workbench.Results, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.Base.Workbench.Results
{
    internal static class NamespaceAnchor
    {
    }
}
