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
