// Stand-in for the namespace Ufida.T.SCM.Base.Enum, which no part holds: an empty anchor, so that the files' using of it compiles; kept out of the Ufida.T stand-ins, where the namespace would hide the name Enum from the code inside its parent namespace (part 007 names Virbox's Common from inside Ufida.T.EAP).

namespace Ufida.T.SCM.Base.Enum
{
    internal static class NamespaceAnchor
    {
    }
}
