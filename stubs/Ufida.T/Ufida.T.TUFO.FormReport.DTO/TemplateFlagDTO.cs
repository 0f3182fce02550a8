// Stand-in for Ufida.T.TUFO.FormReport.DTO.TemplateFlagDTO, which no part holds: what a form report template is (as
// ReportFlagDTO says what a report is).
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public enum TemplateFlagDTO
    {
        TemplateFlag,
        UserTemplate,
        ExceldataedLocked
    }
}
