/*
 * Implements the planning stages for forecast- and order-sourced vouchers. Each stage is handed to
 * a dedicated generator, query, distributor or write-back class, and the stage commits when it
 * finishes. The availability query adds deduction passes that depend on sourceType and
 * option.GetAvailableBeforeSomeDate. The voucher is created through PraVoucherBP before the
 * line-generation stage, while CheckCreate and RollBack do nothing.
 */
using Ufida.T.Account.BP;
using Ufida.T.EAP.Core;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.SystemObject;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SM.DTO;
using System;
using Ufida.T.Process.Base;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 1、新建库存行；
    /// 2、查询可用资源；
    /// 3、资源分配；
    /// 4、结果生成；
    /// 5、结果建议生成；
    /// </summary>
    public class BomTreeWorkFlow : AbstractMrpPraAlgorithm
    {
        public BomTreeWorkFlow(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option, SourceTypeEnum sourceType)
            : base(mrpPraVoucher, option, sourceType) { }

        protected override void GenerateInventoryLines()
        {

            // The factory picks the generator from the voucher, option and source type.
            AbstractInventoryLineGenerator generator =
                AbstractInventoryLineGenerator.GetInventoryLineGenerator(mrpPraVoucher, option, sourceType);
            generator.GenerateInventoryLines();

            // Commits inside the stage; the base Run calls CommitTrans again afterwards.
            CommitTrans();
        }

        protected override void QueryAq()
        {
            AvialableQualityQueryFactory.Create(option).Query(option);
            // Forecast sources deduct BOM-based availability. Order sources deduct only when
            // availability before the plan start is not allowed.
            if (sourceType == SourceTypeEnum.FromForc)
            {
                new BomDeductAq(mrpPraVoucher, option).GetDeductAq();
            }
            //计划期开始之前，是否可用
            if (sourceType == SourceTypeEnum.FromMo
                && option.GetAvailableBeforeSomeDate == false)
            {
                //按现场数据配套的扣除运算
                new ManufactDeductAq(mrpPraVoucher, option).GetDeductAq();
            }
            CommitTrans();
        }

        protected override void Distribute()
        {
            AvailableQualityDistributorFactory.GetInstance(mrpPraVoucher, option).Distribute();
            CommitTrans();
        }

        protected override void GenerateResults()
        {
            ResultFromBomItemGenerator generator
                = new ResultFromBomItemGenerator(mrpPraVoucher, sourceType, option);
            generator.Generate();
            CommitTrans();
        }

        protected override void GenerateSuggestion()
        {
            PraGenerateSuggestion resultSuggestion = new PraGenerateSuggestion(mrpPraVoucher, option);
            resultSuggestion.Generate();
            CommitTrans();
        }

        protected override void UpdateBackByCreate()
        {
            // The voucher must be a PraVoucherDTO here, because its compute lines are synced
            // before the source write-back.
            PraVoucherDTO updateBackVoucher = this.mrpPraVoucher as PraVoucherDTO;
            //目的：解决反写时调用OnBeforeAdd中更新物料成本异常。
            SyncReferenceHelper.DetailProperty<PraComputeVoucherDTO>(updateBackVoucher.PraComputeVouchers);
            UpdateBackForSource<PraVoucherDTO>.Create(updateBackVoucher, sourceType)
                .UpdateBackByCreate();

            CommitTrans();
        }

        protected override void CheckCreate()
        {
        }

        protected override void CreateVoucher()
        {
            PraVoucherBP bp = new PraVoucherBP();
            bp.sourceType = this.sourceType;
            // CreatedTime is stamped on the in-memory voucher before PraVoucherBP saves it.
            mrpPraVoucher.CreatedTime = DateTime.Now;
            bp.Create(mrpPraVoucher as PraVoucherDTO);
        }

        protected override void RollBack()
        {
        }
    }
}
