// Stand-in for Ufida.T.EAP.Login.AccountManager: the edition under which new account sets are set up.
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.Interface;

namespace Ufida.T.EAP.Login
{
    public class AccountManager
    {
        public static SetupVersion GetSetupVersion()
        {
            return new SetupVersion(ServiceFactory.getService<IBuildInfo>().GetProductBuildInfo().VersionType);
        }

        public static string GPath { get; set; }

        /// <summary>The host and port of the application server: the one that answers the current request.</summary>
        public static string GetHostAndPort()
        {
            System.Web.HttpContext http = System.Web.HttpContext.Current;
            return http == null ? "localhost" : http.Request.Url.Authority;
        }

        /// <summary>The data source of the account set of the number; null where no account set has it.</summary>
        public string GetDsName(string accNum)
        {
            AccountStruct account = ServiceFactory.getService<Ufida.T.EAP.CommonInterface.SystemManagement.IAccount>().GetAccountByAccNum(accNum);
            return account == null ? null : account.DsName;
        }

        public string GetNewDsName(string accountNumStr)
        {
            throw new System.NotImplementedException();
        }

        public static string GetPatchVersionNum()
        {
            throw new System.NotImplementedException();
        }
    }
}
