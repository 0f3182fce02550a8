// Stand-in for Ufida.T.EAP.DataStruct.Context.OssUploadParam, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class OssUploadParam
    {
        public string OssAccessKeyId { get; set; }
        public string X_Oss_Security_Token { get; set; }
        public string Signature { get; set; }
        public string Policy { get; set; }
        public string Expire { get; set; }
        public string UploadUrl { get; set; }
        public string Key { get; set; }
    }
}
