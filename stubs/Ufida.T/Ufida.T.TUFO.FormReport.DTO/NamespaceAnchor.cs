// Stand-in for the namespace Ufida.T.TUFO.FormReport.DTO: the files name it in a using directive, and no type of it that they use is missing yet.
namespace Ufida.T.TUFO.FormReport.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
