// Stand-in for the namespace Ufida.T.Base.DTOs: the files name it in a using directive, and no type of it that they use is missing yet.
namespace Ufida.T.Base.DTOs
{
    internal static class NamespaceAnchor
    {
    }
}
