// Stand-in for Ufida.T.SM.DTO.AccountInfo.CloudBackUpInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.DTO.AccountInfo
{
    public class CloudBackUpInfo
    {
        public string databaseName { get; set; }
        public string AccNum { get; set; }
        public string AccName { get; set; }
        public DateTime backDate { get; set; }
        public string backPath { get; set; }
        public string backFileName { get; set; }
        public string backType { get; set; }
        public string dataId { get; set; }
    }
}
