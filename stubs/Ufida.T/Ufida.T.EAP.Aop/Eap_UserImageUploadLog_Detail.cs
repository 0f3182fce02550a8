// Stand-in for Ufida.T.EAP.Aop.Eap_UserImageUploadLog_Detail, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class Eap_UserImageUploadLog_Detail
    {
        public dynamic inventory_uploadimg_logId { get; set; }
        public string fileType { get; set; }
        public string fileSize { get; set; }
        public string fileName { get; set; }
        public string failReason { get; set; }
    }
}
