// Stand-in for Ufida.T.EAP.Portal.DTO.InitNavigation, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Portal.DTO
{
    public class InitNavigation
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public dynamic ParentCode { get; set; }
        public string Title { get; set; }
        public bool Visible { get; set; }
        public string RightCode { get; set; }
        public string Rights { get; set; }
        public bool Enable { get; set; }
        public bool IsFreeItem { get; set; }
        public bool FreeItemEnable { get; set; }
        public string FreeItemRightCode { get; set; }
        public bool IsImport { get; set; }
        public bool ImportEnable { get; set; }
        public bool IsFinish { get; set; }
        public bool DownloadTemplateEnabled { get; set; }
        public string ImportVoucherName { get; set; }
    }
}
