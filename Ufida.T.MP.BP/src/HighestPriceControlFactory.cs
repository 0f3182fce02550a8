/*
 * Maps a suggestion DTO type to its highest-price control, one class per supported type; any other
 * type throws MpException. The result is typed object, so callers must cast it.
 */
using System;
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    public class HighestPriceControlFactory
    {
        public static object Create(Type t)
        {
            if (t == typeof(PraPurSuggestion2PurOrderDTO))
                return new PraHighestPriceControlForPurchaseOrder();

            if (t == typeof(PraPurSuggestion2PurRequisitionDTO))
                return new PraHighestPriceControlForPurchaseRequisition();

            if (t == typeof(MRPSuggestionDTO))
                return new MrpHighestPriceControlForPurchaseOrder();

            throw new MpException();
        }
    }
}
