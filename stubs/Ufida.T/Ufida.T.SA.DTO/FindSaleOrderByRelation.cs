// Stand-in for the conditions that FindSaleOrderByRelationFactory gives (no part holds them): written from SaleOrderBP.FindByRelation.
using System;

namespace Ufida.T.SA.DTO
{
    public class FindSaleOrderByRelation : Ufida.T.AA.Interface.IFindSaleOrderByRelation
    {
        private readonly string typeCode;

        public FindSaleOrderByRelation(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO voucherTypeDTO)
        {
            typeCode = voucherTypeDTO == null ? null : voucherTypeDTO.Code ?? Convert.ToString(((Ufida.T.EAP.Domains.DTO)voucherTypeDTO).Code);
        }

        /// <summary>The order lines made from the source voucher line of the ID (OQL over the lines).</summary>
        public string GetFindConditionBySourceDetailId(object sourceVoucherId)
        {
            return Condition("SourceVoucherDetailId", sourceVoucherId);
        }

        /// <summary>The order lines made from the source voucher of the ID (OQL over the lines).</summary>
        public string GetFindCondition(object sourceVoucherId)
        {
            return Condition("SourceVoucherId", sourceVoucherId);
        }

        private string Condition(string field, object id)
        {
            return "SaleOrderDetailDTO." + field + " = '" + Convert.ToString(id).Replace("'", "''") + "' And SaleOrderDetailDTO.SourceVoucherType.Code = '"
                + (typeCode ?? string.Empty).Replace("'", "''") + "'";
        }
    }
}
