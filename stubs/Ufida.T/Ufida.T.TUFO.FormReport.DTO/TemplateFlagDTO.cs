// Stand-in for Ufida.T.TUFO.FormReport.DTO.TemplateFlagDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class TemplateFlagDTO
    {
        public static dynamic TemplateFlag { get; set; }
        public static dynamic UserTemplate { get; set; }
        public static dynamic ExceldataedLocked { get; set; }
    }
}
