// Stand-in for Ufida.T.UA.MP.MrpPra.MRP.SuggestionToGenerateSuggestion, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.UA.MP.MrpPra.MRP
{
    public class SuggestionToGenerateSuggestion
    {
        public SuggestionToGenerateSuggestion()
        {
        }

        public SuggestionToGenerateSuggestion(string voucherName, string voucherTableName)
        {
            throw new NotImplementedException();
        }

        public List<object> Convnert(List<string> ids)
        {
            throw new NotImplementedException();
        }
    }
}
