// Stand-in for Ufida.T.SM.VoucherSetting.DTO.TemplateGroupDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.VoucherSetting.DTO
{
    public class TemplateGroupDTO
    {
        public string GroupTitle { get; set; }
        public string GroupName { get; set; }
        public IList<TemplateDTO> TemplateDtos { get; set; }
    }
}
