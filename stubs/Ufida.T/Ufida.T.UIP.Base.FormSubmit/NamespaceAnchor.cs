// Stand-in for the namespace Ufida.T.UIP.Base.FormSubmit, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.Base.FormSubmit
{
    internal static class NamespaceAnchor
    {
    }
}
