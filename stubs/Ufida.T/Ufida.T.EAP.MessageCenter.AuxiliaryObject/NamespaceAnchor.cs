// Stand-in for the namespace Ufida.T.EAP.MessageCenter.AuxiliaryObject: the files name it in a using directive, and no type of it that they use is missing yet.
namespace Ufida.T.EAP.MessageCenter.AuxiliaryObject
{
    internal static class NamespaceAnchor
    {
    }
}
