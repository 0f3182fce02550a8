/*
 * Base for steps that deduct available quantity for an MRP or PRA voucher. The constructor stores
 * the voucher and option and builds a DAO from that option, which subclasses then use in
 * GetDeductAq.
 */
using Ufida.T.MP.DTO;
using System.Data.SqlClient;
using Ufida.T.EAP.DataStruct;
using Ufida.T.BAP.Base;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 扣减数量(销售订单、需求)
    /// </summary>
    public abstract class AbstractDeductAq
    {
        protected ITimeAqOption option;
        protected IMrpPraVoucher mrpPraVoucher;
        protected MrpPraDistibuteDAO dao;

        public AbstractDeductAq(IMrpPraVoucher mrppraVoucher, ITimeAqOption option)
        {
            this.mrpPraVoucher = mrppraVoucher;
            this.option = option;
            dao = new MrpPraDistibuteDAO(this.option);
        }
        public abstract void GetDeductAq();
    }
}
