// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportFlagDTO, which no part holds: written from its callers.

namespace Ufida.T.TUFO.FormReport.DTO
{
    public enum ReportFlagDTO
    {
        Init,
        Create,
        File,
        Saved,
        DataChanged,
        ExceldataedLocked,
        TEMPLATE,
        Manager,
        已经计算,
        已确认,
        工作中,
        TpCreate,
        DataImport,
        ProportionConslidation,
        CustomQuery,
        NEWREPORT,
        REPIMPORT,
        DEPTREPORT
    }
}
