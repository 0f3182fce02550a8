// Stand-in for Ufida.T.SA.DTO.FindSaleOrderByRelationFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class FindSaleOrderByRelationFactory
    {
        /// <summary>The conditions that find the sale order lines made from vouchers of the type.</summary>
        public static Ufida.T.AA.Interface.IFindSaleOrderByRelation GetFindByRelationInstance(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO voucherTypeDTO)
        {
            return new FindSaleOrderByRelation(voucherTypeDTO);
        }
    }
}
