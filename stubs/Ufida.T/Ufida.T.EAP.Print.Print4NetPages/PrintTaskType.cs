// Stand-in for Ufida.T.EAP.Print.Print4NetPages.PrintTaskType, which no part holds: written from its callers.

namespace Ufida.T.EAP.Print.Print4NetPages
{
    public enum PrintTaskType
    {
        BillTask,
        ReportTemplateListTask,
        SetPrintTemplateTask,
        ReportTemplateTask,
        BusReportDisTask,
        VoucherLabelTask,
        LabelTask,
        BarCodeTask,
        ArchivesListTask,
        ReportLabelTask
    }
}
