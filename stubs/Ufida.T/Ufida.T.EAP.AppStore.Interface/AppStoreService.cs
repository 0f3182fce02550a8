// Stand-in for the platform's app store service (IAppStoreService): the app store is a paid cloud service that can't be
// reached from here, so it hands out no sign-in parameters and holds no apps to bring back after a restore.
namespace Ufida.T.EAP.AppStore.Interface
{
    public class AppStoreService : IAppStoreService
    {
        /// <summary>No app store to sign in to: no parameters.</summary>
        public object GetSDKParamAdmin()
        {
            return null;
        }

        /// <summary>No app store to sign in to: no parameters.</summary>
        public object GetSDKParam()
        {
            return null;
        }

        /// <summary>No apps are bought here: nothing to bring back for the restored account set.</summary>
        public void AfterRecoveryAccount(string dataSource)
        {
        }
    }
}
