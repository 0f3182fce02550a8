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

        public bool PwdValidAndUpdate(string pwd)
        {
            throw new System.NotImplementedException();
        }

        public string EncodeMD5(string pwdNew)
        {
            throw new System.NotImplementedException();
        }

        public string EncodeBase64(string pwdNew)
        {
            throw new System.NotImplementedException();
        }

        public bool SSORemoveAssociateForEsn(string uid)
        {
            throw new System.NotImplementedException();
        }
    }
}
