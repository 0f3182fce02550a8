// Stand-in for Ufida.T.EAP.DataStruct.Context.AccountStruct: an account set as the account list gives it.
namespace Ufida.T.EAP.DataStruct.Context
{
    public class AccountStruct
    {
        public string DsName { get; set; }

        public int OpenCloudAppState { get; set; }

        public int Duration { get; set; }

        public int AccountNum { get; set; }
        public string AccountName { get; set; }
        public string VersionNum { get; set; }
        public string AccountID { get; set; }

        public dynamic Year { get; set; }
        public int State { get; set; }

        public string IDDBInstance { get; set; }
    }
}
