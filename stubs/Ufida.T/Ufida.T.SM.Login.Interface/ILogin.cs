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
    }
}
