// Stand-in for the namespace Ufida.T.EAP.DataStruct.Session, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataStruct.Session
{
    internal static class NamespaceAnchor
    {
    }
}
