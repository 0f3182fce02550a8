// Stand-in for the namespace Ufida.T.BAP.Base: the files name it in a using directive, and no type of it that they use is missing yet.
namespace Ufida.T.BAP.Base
{
    internal static class NamespaceAnchor
    {
    }
}
