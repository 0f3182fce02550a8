// Stand-in for Ufida.T.SM.Login.Interface.ILogin: the sign-in service (a sign-in service is not rebuilt).
namespace Ufida.T.SM.Login.Interface
{
    public interface ILogin
    {
    }
}
