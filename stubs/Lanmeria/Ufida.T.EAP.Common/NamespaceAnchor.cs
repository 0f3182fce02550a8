// Stand-in for the namespace Ufida.T.EAP.Common, which no part holds: an empty anchor, so that the files' using of it compiles; kept out of the Ufida.T stand-ins, whose users in part 007 name Virbox's Common from inside Ufida.T.EAP.

namespace Ufida.T.EAP.Common
{
    internal static class NamespaceAnchor
    {
    }
}
