// Stand-in for the namespace Ufida.T.EAP.Metadata.Metadata.DesignerToMetadataFile, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Metadata.Metadata.DesignerToMetadataFile
{
    internal static class NamespaceAnchor
    {
    }
}
