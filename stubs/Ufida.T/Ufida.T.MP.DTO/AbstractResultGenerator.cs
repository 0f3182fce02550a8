// Stand-in for Ufida.T.MP.DTO.AbstractResultGenerator, which no part holds: written from its callers. The template of a
// run's results step, whose steps 005's generators write.
using System;

namespace Ufida.T.MP.DTO
{
    public class AbstractResultGenerator
    {
        public AbstractResultGenerator()
        {
        }

        public AbstractResultGenerator(IMrpPraVoucher mrpPraVoucher, SourceTypeEnum sourceVoucherType, ITimeAqOption option)
        {
            this.mrpPraVoucher = mrpPraVoucher;
            this.sourceVoucherType = sourceVoucherType;
            this.option = option;
            dao = new Ufida.T.MP.BP.MRP.DAO.MrpPraDistibuteDAO(option);
        }

        public dynamic option { get; set; }
        public dynamic mrpPraVoucher { get; set; }
        public dynamic dao { get; set; }
        public SourceTypeEnum sourceVoucherType { get; set; }

        protected virtual void GenerateResults()
        {
            throw new NotImplementedException();
        }

        protected virtual void MergeResults(string optionMergeCd)
        {
            throw new NotImplementedException();
        }

        protected virtual void SourceTrace(string optionMergeCd)
        {
            throw new NotImplementedException();
        }

        /// <summary>The run's results: each demand line's, then those merged as the option says, then their sources.</summary>
        public void Generate()
        {
            GenerateResults();
            MergeResults(option.ResultMergeType.Code);
            SourceTrace(option.ResultMergeType.Code);
        }
    }
}
