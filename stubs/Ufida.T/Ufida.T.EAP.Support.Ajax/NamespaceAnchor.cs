// Stand-in for the namespace Ufida.T.EAP.Support.Ajax: the files name it in a using directive, and no type of it that they use is missing yet.
namespace Ufida.T.EAP.Support.Ajax
{
    internal static class NamespaceAnchor
    {
    }
}
