// Stand-in for the namespace Ufida.T.EAP.Data.Validate, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Data.Validate
{
    internal static class NamespaceAnchor
    {
    }
}
