// Stand-in for Ufida.T.SM.Login.Interface.ILogin: the sign-in service (a sign-in service is not rebuilt).
using Lanmeria.TP.EAP.Cloud.DTO;

namespace Ufida.T.SM.Login.Interface
{
    public interface ILogin
    {
        bool IsSSO(string userName, out CloudUserDTO cloudUser);

        bool PwdValidAndUpdate(string pwd);

        string EncodeMD5(string pwdNew);

        string EncodeBase64(string pwdNew);

        bool SSORemoveAssociateForEsn(string uid);

        Ufida.T.EAP.DataStruct.Context.UserInfo SSOGetUserInfo(string accNum, string p1, string esn_uid);

        bool SimulationLoginByEns(ref Ufida.T.EAP.DataStruct.Context.UserInfo esnui, string accNum, string esnsessionid, string esn_ts, string esn_sign, string ui_sessionid);

        dynamic SimulationLoginByAccNum(string userCode, string password, object p2, string p3, string uid);

        bool SimulationLogin(ref Ufida.T.EAP.DataStruct.Context.UserInfo esnui);

        void UnRegister();
    }
}
