// Stand-in for Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.VoucherExt.DTO
{
    public class AttachmentInfo
    {
        public string TemplateName { get; set; }
        public string DTOProp { get; set; }
        public string AssociateID { get; set; }
        public string Creater { get; set; }
        public DateTime CreateTime { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }
        public long FileSize { get; set; }
        public dynamic FileContent { get; set; }
        public int ViewCount { get; set; }
        public int DownloadCount { get; set; }
        public string UploadPath { get; set; }
        public dynamic ID { get; set; }

        public string DetailID { get; set; }
        public string SourceType { get; set; }
    }
}
