// Stand-in for the table behind BusinessContext.AuditProcessTable, which no part holds: by voucher type code, whether
// vouchers of that type wait for an audit, as the voucher type settings keep it (IVoucherTypeService.IsNeedAudit).
namespace Ufida.T.BAP.Base
{
    public class AuditProcessTable
    {
        /// <summary>Whether vouchers of the type (its code) wait for an audit.</summary>
        public bool this[string voucherTypeCode]
        {
            get { return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService>().IsNeedAudit(voucherTypeCode); }
        }
    }
}
