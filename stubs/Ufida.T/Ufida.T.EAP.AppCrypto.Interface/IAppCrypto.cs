// Stand-in for Ufida.T.EAP.AppCrypto.Interface.IAppCrypto: the server's protected settings, by name.
namespace Ufida.T.EAP.AppCrypto.Interface
{
    public interface IAppCrypto
    {
        string Fetch(string name);
    }
}
