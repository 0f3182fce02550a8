// Stand-in for the namespace Lanmeria.TP.Interface: the files name it in a using directive, and no type of it that they use is missing yet.
namespace Lanmeria.TP.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
