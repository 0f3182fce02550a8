// Stand-in for the namespace Ufida.T.ErrorInfo: the files name it in a using directive, and no type of it that they use is missing yet.
namespace Ufida.T.ErrorInfo
{
    internal static class NamespaceAnchor
    {
    }
}
