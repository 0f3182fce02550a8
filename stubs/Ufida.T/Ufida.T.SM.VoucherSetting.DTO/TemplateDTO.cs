// Stand-in for Ufida.T.SM.VoucherSetting.DTO.TemplateDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.VoucherSetting.DTO
{
    public class TemplateDTO
    {
        public string Title { get; set; }
        public string Name { get; set; }
        public int DisposalType { get; set; }
        public string MenuCode { get; set; }
        public string VoucherInfoID { get; set; }
        public dynamic IsReadOnly { get; set; }
    }
}
