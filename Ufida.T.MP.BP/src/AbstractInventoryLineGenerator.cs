/*
 * Base for steps that build inventory lines for an MRP or PRA voucher, plus a factory that picks
 * the subclass by source type. Callers get a generator from GetInventoryLineGenerator and then
 * call GenerateInventoryLines. Subclasses read the voucher and option fields set by the
 * constructor and reach the database through the dao property.
 */
using System;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.BAP.Base;

namespace Ufida.T.MP.BP
{
    public abstract class AbstractInventoryLineGenerator
    {
        protected IMrpPraVoucher mrpPraVoucher;
        protected ITimeAqOption option;

        private MrpPraDistibuteDAO _dao;
        /// <summary>
        /// Built on first read from the option field, so it uses the option given to the
        /// constructor; a subclass that never reads it never creates a DAO.
        /// </summary>
        protected MrpPraDistibuteDAO dao
        {
            get
            {
                if (_dao == null)
                {
                    _dao = new MrpPraDistibuteDAO(option);
                }
                return _dao;
            }
        }
        public AbstractInventoryLineGenerator(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option)
        {
            this.mrpPraVoucher = mrpPraVoucher;
            this.option = option;
        }

        /// <summary>
        /// 生成存货行（由子类继承实现）
        /// </summary>
        public abstract void GenerateInventoryLines();

        /// <summary>
        /// 工厂方法
        /// </summary>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public static AbstractInventoryLineGenerator GetInventoryLineGenerator(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option, SourceTypeEnum sourceType)
        {
            switch (sourceType)
            {
                case SourceTypeEnum.FromBomTree:
                    return new InventoryLineFromBomTreeGnerator(mrpPraVoucher, option);
                case SourceTypeEnum.FromProduce:
                    return new InventoryLineFromManufactureGnerator(mrpPraVoucher, option);
                case SourceTypeEnum.FromStockRequest:
                    return new InventoryLineFromStockRequestGnerator(mrpPraVoucher, option);
                // Any source type other than the three above ends in a plain Exception with no
                // message.
                default:
                    throw new Exception();
            }
        }
    }


}
