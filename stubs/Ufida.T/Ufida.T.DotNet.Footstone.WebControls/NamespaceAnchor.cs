// Stand-in for the namespace Ufida.T.DotNet.Footstone.WebControls, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DotNet.Footstone.WebControls
{
    internal static class NamespaceAnchor
    {
    }
}
