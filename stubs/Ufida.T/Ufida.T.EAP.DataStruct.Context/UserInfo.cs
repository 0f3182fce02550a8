// Stand-in for Ufida.T.EAP.DataStruct.Context.UserInfo: who is signed in, to which account set.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class UserInfo : Ufida.T.EAP.Privilege.Interface.IUser
    {
        public string UserID { get; set; }

        public string UserName { get; set; }

        public string PersonId { get; set; }

        public string PersonName { get; set; }

        public string SessionID { get; set; }

        public string DataSource { get; set; }

        public string AccountID { get; set; }

        public string AccountNum { get; set; }

        public VersionTypeEnum VersionType { get; set; }

        public bool IsLogin { get; set; }

        public bool IsAdmin { get; set; }

        public DateTime LoginDate { get; set; }

        private readonly System.Collections.Generic.Dictionary<string, object> fields = new System.Collections.Generic.Dictionary<string, object>();

        /// <summary>Sets a field of the user that has no property of its own.</summary>
        public void SetFieldValue(string name, object value)
        {
            fields[name] = value;
        }

        public bool IsAccountAdmin { get; set; }
        public dynamic CurrentMarketOrg { get; set; }

        public string OrgId { get; set; }
        public int OpenCloudAppState { get; set; }

        public string CloudUserId { get; set; }

        public dynamic AccountTrueID { get; set; }
        public bool IsPeriodOver { get; set; }

        public UserInfo()
        {
        }

        public UserInfo(string userName, string passWord, string p2, DateTime now, string p4, int year, int month)
        {
            throw new NotImplementedException();
        }

        public string WebClientIP { get; set; }
        public string MachineName { get; set; }
        public string ClientType { get; set; }

        public dynamic BelongMarketOrg { get; set; }
        public bool SyncCIA { get; set; }

        public string Name { get; set; }

        public string CardNo { get; set; }

        public string TenantId { get; set; }
    
        /// <summary>A copy of the user's information.</summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        public string Account { get; set; }
        public int AccountantYear { get; set; }
        public dynamic AccountType { get; set; }

        public string Password { get; set; }
    }
}
