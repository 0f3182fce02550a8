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

        /// <summary>Checks the password against the user's cloud account and keeps it: no cloud can be reached, so none is accepted.</summary>
        public bool PwdValidAndUpdate(string pwd)
        {
            return false;
        }

        /// <summary>The MD5 hash of the text's UTF-8 bytes, in hex: how a password is kept.</summary>
        public string EncodeMD5(string pwdNew)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(pwdNew ?? string.Empty));
                return System.BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }

        /// <summary>The text's UTF-8 bytes in Base64.</summary>
        public string EncodeBase64(string pwdNew)
        {
            return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(pwdNew ?? string.Empty));
        }

        /// <summary>Removes the user's single sign-on association: none is ever made here, so none is removed (false).</summary>
        public bool SSORemoveAssociateForEsn(string uid)
        {
            return false;
        }

        public Ufida.T.EAP.DataStruct.Context.UserInfo SSOGetUserInfo(string accNum, string p1, string esn_uid)
        {
            throw new System.NotImplementedException();
        }

        public bool SimulationLoginByEns(ref Ufida.T.EAP.DataStruct.Context.UserInfo esnui, string accNum, string esnsessionid, string esn_ts, string esn_sign, string ui_sessionid)
        {
            throw new System.NotImplementedException();
        }

        public dynamic SimulationLoginByAccNum(string userCode, string password, object p2, string p3, string uid)
        {
            throw new System.NotImplementedException();
        }

        public bool SimulationLogin(ref Ufida.T.EAP.DataStruct.Context.UserInfo esnui)
        {
            throw new System.NotImplementedException();
        }

        public void UnRegister()
        {
            throw new System.NotImplementedException();
        }
    }
}
