// Stand-in for Ufida.T.EAP.AppStore.Interface.IAppStoreService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.AppStore.Interface
{
    public interface IAppStoreService
    {
        object GetSDKParamAdmin();

        object GetSDKParam();

        void AfterRecoveryAccount(string dataSource);
    }
}
