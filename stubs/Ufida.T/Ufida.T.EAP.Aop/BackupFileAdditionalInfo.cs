// Stand-in for Ufida.T.EAP.Aop.BackupFileAdditionalInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class BackupFileAdditionalInfo
    {
        public string AccountNum { get; set; }
        public string AccountName { get; set; }
        public string DsName { get; set; }
        public string VersionNum { get; set; }
        public string Version { get; set; }
        public Guid AccountId { get; set; }
        public string AccountPath { get; set; }
        public string CCBackupId { get; set; }
        public string CCFunctions { get; set; }
        public dynamic TaxCate { get; set; }
        public dynamic AccountType { get; set; }
    }
}
