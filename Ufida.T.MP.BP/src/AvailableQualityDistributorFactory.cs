/*
 * Picks the available-quantity distributor for a voucher from two option values. The voucher type
 * chooses between the MRP and PRA algorithm families, and the suggestion-compute type code chooses
 * the algorithm within that family. Each algorithm is built from the same voucher and option. When
 * no pair matches, GetInstance returns null, so callers must check for it.
 */
using System;
using System.Collections.Generic;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Domains;


namespace Ufida.T.MP.BP
{
    public class AvailableQualityDistributorFactory
    {
        public static Dictionary<String, IAvailableQualityDistributor> dic = new Dictionary<String, IAvailableQualityDistributor>();

        public static IAvailableQualityDistributor GetInstance(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option)
        {
            IAvailableQualityDistributor algorithm = null;

            // Both IDs pass through Convert.ToString before comparison, so the check works
            // whatever type VoucherTypeID has.
            if (Convert.ToString(BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)))
            {
                if (option.SuggestionType.Code == MPSuggestionComputeTypeEnumType.PerLevelProcessorCode)
                {
                    algorithm = new MrpPerLevelAlgorithm(mrpPraVoucher, option);
                }
                if (option.SuggestionType.Code == MPSuggestionComputeTypeEnumType.Top2EndLevelProcessorCode)
                {
                    algorithm = new MrpTop2EndLevelAlgorithm(mrpPraVoucher, option);
                }
                if (option.SuggestionType.Code == MPSuggestionComputeTypeEnumType.EndLevelOnlyProcessorCode)
                {
                    algorithm = new MrpEndLevelOnlyAlgorithm(mrpPraVoucher, option);
                }
                if (option.SuggestionType.Code == MPSuggestionComputeTypeEnumType.NoTopLevelProcessorCode)
                {
                    algorithm = new MrpNoTopLevelAlgorithm(mrpPraVoucher, option);
                }
            }

            // The PRA family handles only the per-level and end-level-only codes. Any other code
            // leaves algorithm null.
            if (Convert.ToString(BusinessVoucherTypeEnum.MP.PRAVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)))
            {
                if (option.SuggestionType.Code == MPSuggestionComputeTypeEnumType.PerLevelProcessorCode)
                {
                    algorithm = new PraPerLevelAlgorithm(mrpPraVoucher, option);
                }
                else if (option.SuggestionType.Code == MPSuggestionComputeTypeEnumType.EndLevelOnlyProcessorCode)
                {
                    algorithm = new PraEndLevelOnlyAlgorithm(mrpPraVoucher, option);
                }
                
            }

            // Null when the voucher type is neither MRP nor PRA, or when its code has no matching
            // algorithm.
            return algorithm;
        }
    }
}
