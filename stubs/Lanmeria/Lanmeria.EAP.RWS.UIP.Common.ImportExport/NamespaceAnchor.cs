// Stand-in for the namespace Lanmeria.EAP.RWS.UIP.Common.ImportExport: the files name it in a using directive, and no type of it that they use is missing yet.
namespace Lanmeria.EAP.RWS.UIP.Common.ImportExport
{
    internal static class NamespaceAnchor
    {
    }
}
