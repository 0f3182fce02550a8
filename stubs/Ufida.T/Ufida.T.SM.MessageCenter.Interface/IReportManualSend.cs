// Stand-in for Ufida.T.SM.MessageCenter.Interface.IReportManualSend, the service of the reports' manual send rules,
// which no part holds: written from its callers.

namespace Ufida.T.SM.MessageCenter.Interface
{
    public interface IReportManualSend
    {
        void Create(Ufida.T.SM.MessageCenter.DTO.ReportManualSendRuleDTO dto);

        void CreateBeforeDelete(Ufida.T.SM.MessageCenter.DTO.ReportManualSendRuleDTO dto);
    }
}
