// Stand-in for Ufida.T.MP.DTO.AbstractResultGenerator, which no part holds: written from its callers.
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
            throw new NotImplementedException();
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

        public void Generate()
        {
            throw new NotImplementedException();
        }
    }
}
