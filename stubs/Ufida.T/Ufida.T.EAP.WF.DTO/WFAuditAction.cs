// Stand-in for Ufida.T.EAP.WF.DTO.WFAuditAction: what a user does to a voucher in its workflow (given as a number by the pages).
namespace Ufida.T.EAP.WF.DTO
{
    public enum WFAuditAction
    {
        Create = 0,
        Execute = 1
    }
}
