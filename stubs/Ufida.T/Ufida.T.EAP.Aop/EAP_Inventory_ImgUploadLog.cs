// Stand-in for Ufida.T.EAP.Aop.EAP_Inventory_ImgUploadLog, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class EAP_Inventory_ImgUploadLog
    {
        public string userId { get; set; }
        public int isdown { get; set; }
        public string id { get; set; }
        public int imgcount { get; set; }
        public DateTime createtime { get; set; }
        public string companyId { get; set; }
    }
}
