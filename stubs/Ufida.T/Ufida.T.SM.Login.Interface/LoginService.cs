// Stand-in for the sign-in service (ILogin): a sign-in service is not rebuilt; no cloud single sign-on is ever in force.
using Lanmeria.TP.EAP.Cloud.DTO;

namespace Ufida.T.SM.Login.Interface
{
    public class LoginService : ILogin
    {
        public bool IsSSO(string userName, out CloudUserDTO cloudUser)
        {
            cloudUser = null;
            return false;
        }
    }
}
