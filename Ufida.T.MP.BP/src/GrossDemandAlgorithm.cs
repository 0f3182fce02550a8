/*
 * Computes a component's gross demand from its parent's suggested quantity, scaled by the usage
 * ratio. For forecast runs, and for MRP runs with the waste option set, the result is increased by
 * the waste rate. Distribute only reads the parent, so a parent needs its suggestion before its
 * children are distributed. Items without a parent keep the gross demand they already hold.
 */
using System;
using Ufida.T.MP.DTO;
using Ufida.T.MP.BE;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.BAP.Base;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 单步的毛需求分配算法
    /// 在多个需求业务单据需求中，一步分配用量，主要分配下面的信息：
    /// 毛需求分配；安全库存分配；实际需求分配算法；
    /// 可用数量分配，建议数量等
    /// </summary>
    public class GrossDemandAlgorithm : AbstractStepQuantityAlgorithm, IGrossDemandAlgorithm, IOpeningQuantityGenerator
    {
        /// <summary>
        /// Per-instance caches, filled on first read by the properties below.
        /// </summary>
        private VoucherTypeDTO _PRAVoucherDTO;
        private VoucherTypeDTO _MRPVoucherDTO;

        /// <summary>
        /// 产品需求预测的业务类型
        /// </summary>
        protected VoucherTypeDTO PRAVoucherDTO
        {
            get
            {
                if (_PRAVoucherDTO == null)
                {
                    _PRAVoucherDTO = BusinessVoucherTypeEnum.MP.PRAVoucherDTO;
                }
                return _PRAVoucherDTO;
            }
        }
        /// <summary>
        /// MRP需求的业务类型
        /// </summary>
        protected VoucherTypeDTO MRPVoucherDTO
        {
            get
            {
                if (_MRPVoucherDTO == null)
                {
                    _MRPVoucherDTO = BusinessVoucherTypeEnum.MP.MRPVoucherDTO;
                }
                return _MRPVoucherDTO;
            }
        }
        /// <summary>
        /// GrossDemandAlgorithm 的构造函数
        /// </summary>
        /// <param name="option"></param>
        public GrossDemandAlgorithm(ITimeAqOption option): base(option) { }

        #region IStepQuantityAlgorithm 成员

        /// <summary>
        /// 执行分配：根据上层物料的建议数量计算下层物料的毛需求，
        /// 需要时按制损率调整。
        /// </summary>
        /// <param name="osku"></param>
        public override void Distribute(OpeationSku osku)
        {
            OpeationSku parent = osku.Parent;
            if (parent != null)
            {
                // Example: parent suggestion 100, required 2 per produce quantity 1, gives 200.
                osku.GrossDemand = (parent.SuggestionQuantity * osku.RequiredQuantity) / osku.ProduceQuantity;
                if (IsConsiderWasteRate(option))
                {
                    // Each term is rounded separately before adding. With gross 200 and waste rate
                    // 0.05 the result is 200 + 10 = 210.
                    osku.GrossDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(osku.GrossDemand) + AlgorithmContext.FormatPrecisionHelp.FormatQuantity(osku.GrossDemand * osku.WasteRate);
                }
            }
        }

        #endregion

        #region 额外功能
        /// <summary>
        /// 是否需要考虑制损率
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        protected bool IsConsiderWasteRate(ITimeAqOption option)
        {
            //如果是产品需求预来计算过程，需要考虑制损率
            if (Convert.ToString(PRAVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)))
            {
                // IDs are compared as strings, so IDs of different underlying types still match.
                // Forecast (PRA) runs always include waste, whatever the option flag says.
                return true;
            }
            else if (Convert.ToString(MRPVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)) && option.IsConsiderWasteRate)
            {
                // MRP runs include waste only when the option asks for it.
                return true;
            }
            // Any other voucher type gets no waste adjustment.
            return false;
        }
        #endregion

        #region IOpeningQuantityGenerator 成员

        /// <summary>
        /// 以物料的结存量和可用量初始化期末量和可用量。
        /// </summary>
        /// <param name="osku"></param>
        public virtual void GenerateOpening(OpeationSku osku)
        {
            // Both values come from the item's Sku record; nothing here depends on demand.
            osku.ClosingQuantity = osku.Sku.LeavingAq;
            osku.AvailableQuantity = osku.Sku.AvailableQuantity;
        }

        #endregion
    }
}
