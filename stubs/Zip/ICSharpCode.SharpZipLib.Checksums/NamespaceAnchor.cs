// Stand-in for the namespace ICSharpCode.SharpZipLib.Checksums, which SharpZipLib named so before 1.0 (1.x, referenced here, names it Checksum): an empty anchor, so that the files' using of it compiles.

namespace ICSharpCode.SharpZipLib.Checksums
{
    internal static class NamespaceAnchor
    {
    }
}
