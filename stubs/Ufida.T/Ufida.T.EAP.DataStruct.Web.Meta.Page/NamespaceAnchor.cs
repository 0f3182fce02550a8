// Stand-in for the namespace Ufida.T.EAP.DataStruct.Web.Meta.Page, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataStruct.Web.Meta.Page
{
    internal static class NamespaceAnchor
    {
    }
}
