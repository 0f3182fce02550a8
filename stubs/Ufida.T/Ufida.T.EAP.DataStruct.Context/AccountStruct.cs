// Stand-in for Ufida.T.EAP.DataStruct.Context.AccountStruct: an account set as the account list gives it.
namespace Ufida.T.EAP.DataStruct.Context
{
    public class AccountStruct
    {
        public string DsName { get; set; }

        public int OpenCloudAppState { get; set; }

        public int Duration { get; set; }
    }
}
