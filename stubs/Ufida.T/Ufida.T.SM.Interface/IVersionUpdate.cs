// Stand-in for Ufida.T.SM.Interface.IVersionUpdate, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.Interface
{
    public interface IVersionUpdate
    {
        void SetUserInfo(Ufida.T.EAP.DataStruct.Context.UserInfo p0);

        int CheckFileIsValidate(string serverFilePath);
    }
}
