// Stand-in for the namespace Ufida.T.EAP.OSS.OSSPubBucketHelper, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.OSS.OSSPubBucketHelper
{
    internal static class NamespaceAnchor
    {
    }
}
