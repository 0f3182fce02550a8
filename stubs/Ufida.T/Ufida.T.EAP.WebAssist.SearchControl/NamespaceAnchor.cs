// Stand-in for the namespace Ufida.T.EAP.WebAssist.SearchControl, which no part holds: an empty anchor, so that the files' using of it compiles (the report search control stands in Ufida.T.EAP.SearchControl, where MessageSearchPage names it).

namespace Ufida.T.EAP.WebAssist.SearchControl
{
    internal static class NamespaceAnchor
    {
    }
}
