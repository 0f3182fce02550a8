// Stand-in for Ufida.T.EAP.Portal.DTO.WorkPlanForm.ListType, which no part holds: written from its callers.

namespace Ufida.T.EAP.Portal.DTO.WorkPlanForm
{
    public enum ListType
    {
        Basic,
        Voucher,
        Report,
        BasalArch,
        RelaVoucher,
        RelaReport
    }
}
