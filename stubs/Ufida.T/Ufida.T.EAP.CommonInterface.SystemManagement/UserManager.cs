// Stand-in for Ufida.T.EAP.CommonInterface.SystemManagement.UserManager: what the system does with a user's password.
namespace Ufida.T.EAP.CommonInterface.SystemManagement
{
    public class UserManager
    {
        /// <summary>Replaces a password by the form in which passwords are kept: its MD5 hash in Base64 (ILogin's
        /// EncodeMD5, then EncodeBase64), the one form that the system password is also checked in.</summary>
        public void EncryptPass(ref string password)
        {
            var login = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.Login.Interface.ILogin>();
            password = login.EncodeBase64(login.EncodeMD5(password ?? string.Empty));
        }
    }
}
