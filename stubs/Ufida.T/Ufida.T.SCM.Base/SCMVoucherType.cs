// Stand-in for Ufida.T.SCM.Base.SCMVoucherType, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMVoucherType
    {
        /// <summary>The voucher type of the code (or ID: the voucher types' table is not here, so a type's ID is its code), with whether it waits for an audit.</summary>
        public static dynamic GetVoucherType(string p0)
        {
            Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService service = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService>();
            Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO type = new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO { ID = p0, Code = p0, IsNeedAudit = service.IsNeedAudit(p0) };
            ((Ufida.T.EAP.Domains.DTO)type).ID = p0;
            ((Ufida.T.EAP.Domains.DTO)type).Code = p0;
            return type;
        }

        public static dynamic SA03 { get; set; }
        public static string SaleOrder_Type_Code { get; set; }
    }
}
