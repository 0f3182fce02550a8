// Stand-in for the namespace Ufida.T.SM.Login.DTO: the files name it in a using directive, and no type of it that they use is missing yet.
namespace Ufida.T.SM.Login.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
