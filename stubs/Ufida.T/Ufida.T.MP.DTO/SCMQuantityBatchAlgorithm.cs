// Stand-in for Ufida.T.MP.DTO.SCMQuantityBatchAlgorithm, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    /// <summary>
    /// Both calculations throw NotImplementedException here, so every call fails.
    /// </summary>
    public class SCMQuantityBatchAlgorithm
    {
        public static decimal? CalcQuantityProduceBatch(decimal? suggestionQuantity, decimal? produceMinBatch, decimal? produceBatch)
        {
            throw new NotImplementedException();
        }

        public static decimal? CalcQuantityPurchaseBatch(decimal? suggestionQuantity, decimal? procureMinBatch, decimal? procureBatch)
        {
            throw new NotImplementedException();
        }
    }
}
