/*
 * Turns an item's actual demand into a suggested order quantity, then into a closing quantity.
 * Without substitution, the suggestion starts at actual demand and is divided by the yield rate
 * for non-end items when the voucher type calls for it. It is then adjusted by the production or
 * purchase batch rule. With substitution on, the work goes to a lazily created
 * SubstituteQuantityAlgorithm that shares this option. Distribute always ends with
 * GenerateClosing, which derived classes override to change how closing stock is computed.
 */
using System;
using Ufida.T.MP.DTO;
using Ufida.T.MP.BE;
using Ufida.T.SCM.Base;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.BAP.Base;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 抽象的建议数量的分配算法
    /// </summary>
    public abstract class SuggestionQuantityAlgorithm : AbstractStepQuantityAlgorithm, ISuggestionQuantityAlgorithm, IClosingQuantityGenerator
    {
        /// <summary>
        /// Per-instance caches, filled on first read by the properties below. The substitute
        /// algorithm is built once, with this instance's option.
        /// </summary>
        private VoucherTypeDTO _PRAVoucherDTO;
        private VoucherTypeDTO _MRPVoucherDTO;
        private SubstituteQuantityAlgorithm _SubstituteQuantityAlgorithm;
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
        private SubstituteQuantityAlgorithm SubstituteQuantityAlgorithm
        {
            get
            {
                if (_SubstituteQuantityAlgorithm == null)
                {
                    _SubstituteQuantityAlgorithm = new SubstituteQuantityAlgorithm(option);
                }
                return _SubstituteQuantityAlgorithm;
            }
        }

        /// <summary>
        /// SuggestionQuantityAlgorithm的构造函数
        /// </summary>
        /// <param name="option"></param>
        public SuggestionQuantityAlgorithm(ITimeAqOption option) : base(option) { }

        #region IStepQuantityAlgorithm 成员

        /// <summary>
        /// 执行分配，并在输入的osku上赋值。
        /// </summary>
        /// <param name="osku">操作一级物料</param>
        public override void Distribute(OpeationSku osku)
        {
            //如果没有勾选替代品分配
            if (!SubstituteQuantityAlgorithm.IsConsideSubstitute(osku))
            {
                // Null or zero actual demand means nothing to order, so the suggestion is zero and
                // any earlier memo is cleared.
                if (osku.ActualDemand == null || osku.ActualDemand == 0)
                {
                    osku.SuggestionQuantity = 0;
                    osku.DistributeMemo = "";
                }
                else
                {
                    osku.SuggestionQuantity = osku.ActualDemand;
                    if (RateOfFinalProductsValidate(osku))
                    {
                        // Example: actual demand 95 with yield rate 0.95 becomes 100.
                        ConsiderRateOfFinalProducts(osku);
                    }
                    // The production and purchase checks cannot both pass for one item, so at most
                    // one batch rule changes the suggestion. For an end item, production needs a
                    // made item with the no-BOM option on, while purchase needs that option off or
                    // a non-made item.
                    if (LotsOfProductionValidate(osku))
                    {
                        osku.SuggestionQuantity = SuggestionQuantityFromLotsOfProduction(osku);
                    }
                    if (LotsOfPurchaseValidate(osku))
                    {
                        osku.SuggestionQuantity = SuggestionQuantityFromLotsOfPurchase(osku);
                    }
                }
            }
            else
            {
                if (osku.ActualDemand == null || osku.ActualDemand == 0)
                {
                    osku.SuggestionQuantity = 0;
                    // With substitution on, a demand already met is recorded in the memo instead
                    // of being left blank.
                    osku.DistributeMemo = "已满足需求无需替代";
                }
                else
                {
                    // None of the yield or batch rules above run on this path; the result comes
                    // from GenerateSubstitute.
                    SubstituteQuantityAlgorithm.GenerateSubstitute(osku);
                }
            }
            // Runs on every path, including zero demand, so the closing quantity is always
            // refreshed.
            GenerateClosing(osku);
        }
        #endregion

        #region 主要功能

        /// <summary>
        /// 是否启用了生产批量约束
        /// </summary>
        /// <returns></returns>
        protected virtual bool LotsOfProductionValidate(OpeationSku osku)
        {
            bool useProductionBatch = false;
            //过滤掉 所有计算选项是PRA情况；
            if (option is PraOptionDTO)
            {
                // Forecast options never use production batches.
                return false;
            }
            //如果启用了生产批量约束
            if (option.ISConsiderManufactureBatch)
            {
                //如果物料属性中 自制 、委外存在，表示存在母子件关系
                if (osku.IsMadeSelf == 1 || osku.IsMadeRequest == 1)
                {
                    //生产批量、最小生产批量存在,且非空
                    if (osku.ProduceBatch.HasValue || osku.ProduceMinBatch.HasValue)
                    {
                        //非最低层 OR （最低层 and 生成采购生产请购单指定BOM）
                        if (osku.IsEnd == 0 || ((osku.IsEnd == 1) && (option).IsGenMPOMSuggestionWithoutBom))
                        {
                            useProductionBatch = true;
                        }
                    }
                }
            }
            return useProductionBatch;
        }

        /// <summary>
        /// 是否启用了采购批量
        /// </summary>
        /// <returns></returns>
        protected virtual bool LotsOfPurchaseValidate(OpeationSku osku)
        {
            bool usePurchaseBatch = false;
            if (option is PraOptionDTO)
            {
                usePurchaseBatch = false;
            }
            //如果启用了采购批量约束
            if (option.ISConsiderPurchaseBatch)
            {
                //物料是采购件 且为最底层物料
                if (osku.IsPurchase == 1 && osku.IsEnd == 1)
                {
                    //是否生成采购生产请购单指定BOM 为假时  （ 或者 为真，为虚件(即自制件、委外件为假)）
                    if ((!option.IsGenMPOMSuggestionWithoutBom) || ((option.IsGenMPOMSuggestionWithoutBom) && (osku.IsMadeSelf == 0 && osku.IsMadeRequest == 0)))
                    {
                        // Either a batch size or a minimum batch is enough to apply the purchase
                        // rule.
                        if (osku.ProcureBatch.HasValue || osku.ProcureMinBatch.HasValue)
                        {
                            usePurchaseBatch = true;
                        }
                    }
                }
            }
            return usePurchaseBatch;
        }

        /// <summary>
        /// 是否满足成品率验证
        /// </summary>
        /// <param name="osku"></param>
        /// <returns></returns>
        protected bool RateOfFinalProductsValidate(OpeationSku osku)
        {
            if (osku.IsEnd == 1)
            {
                // End items never get the yield adjustment, either in the suggestion or in the
                // base closing calculation.
                return false;
            }
            else if (Convert.ToString(PRAVoucherDTO.ID).Equals(option.VoucherTypeID.ToString()))
            {
                // Forecast runs always apply yield; MRP runs apply it only when the option's
                // product-rate check is set.
                return true;
            }
            else if (Convert.ToString(MRPVoucherDTO.ID).Equals(option.VoucherTypeID.ToString()) && option.IsCheckedProductRate)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 考虑成品率
        /// </summary>
        /// <param name="osku"></param>
        protected void ConsiderRateOfFinalProducts(OpeationSku osku)
        {
            // YieldRate is the divisor, so a rate below 1 raises the suggestion.
            osku.SuggestionQuantity = (osku.SuggestionQuantity / osku.YieldRate);
        }

        /// <summary>
        /// 由生产批量的约束得到建议订单数量
        /// </summary>
        /// <param name="osku"></param>
        /// <returns></returns>
        protected virtual decimal? SuggestionQuantityFromLotsOfProduction(OpeationSku osku)
        {
            decimal? suggestionQuantity = osku.SuggestionQuantity;
            decimal? produceMinBatch = osku.ProduceMinBatch;
            decimal? produceBatch = osku.ProduceBatch;
            // The current suggestion, minimum batch and batch size go to the shared batch helper,
            // and its result becomes the new suggestion.
            return SCMQuantityBatchAlgorithm.CalcQuantityProduceBatch(suggestionQuantity, produceMinBatch, produceBatch);
        }
        /// <summary>
        /// 由采购批量的约束得到建议订单数量
        /// </summary>
        /// <param name="osku"></param>
        /// <returns></returns>
        protected virtual decimal? SuggestionQuantityFromLotsOfPurchase(OpeationSku osku)
        {
            decimal? suggestionQuantity = osku.SuggestionQuantity;
            decimal? procureMinBatch = osku.ProcureMinBatch;
            decimal? procureBatch = osku.ProcureBatch;
            // Same pattern as the production case, using the purchase batch fields and helper.
            return SCMQuantityBatchAlgorithm.CalcQuantityPurchaseBatch(suggestionQuantity, procureMinBatch, procureBatch);
        }

        /// <summary>
        /// 计算末品物料的期末量模型，由于计算过程的区别该过程要被其他计算过程的派生类重载。
        /// 需要调用的计算模型有[应该是这样，先有实际需求，然后根据采购批量生产批量确定建议数量，
        /// 然后计算出期末量]
        /// </summary>
        public virtual void GenerateClosing(OpeationSku osku)
        {
            decimal? substituteQuantity = null;//考虑替代量后的建议数量
            substituteQuantity = osku.SuggestionQuantity + osku.SubstituteQuantity.ToDecimal();
            //是否考虑成品率
            if (RateOfFinalProductsValidate(osku))
            {
                // RateOfFinalProductsValidate is false for end items, so this branch only affects
                // non-end items, and the branch below ignores the value for them. End-item closing
                // therefore always uses suggestion plus substitute.
                substituteQuantity = osku.SuggestionQuantity * osku.YieldRate;
            }
            if (osku.IsEnd == 0)//非最底层的物料
            {
                //期末量 = 期初量
                osku.ClosingQuantity = osku.OpeningQuantity;
            }
            else
            {
                // Example: opening 10, suggestion 50, substitute 0 and gross 70 give −10, which
                // becomes 0 when the negative-to-zero option is on.
                osku.ClosingQuantity = osku.OpeningQuantity + substituteQuantity - osku.GrossDemand;
                if (SCMOption.IsControlClosingQuantityNegativeToZero())
                {
                    //负期末转零
                    if (osku.ClosingQuantity < 0)
                    {
                        osku.ClosingQuantity = 0;
                    }
                }
            }
        }
        #endregion
    }
}
