using System;
using System.Collections.Generic;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// The MRP suggestion service (IMrpSuggestVoucherService), which the MRP voucher and the rule page call: its finds,
    /// opens, closes and deletes are MrpSuggestVoucherBp's own; these are the members that the first commit's
    /// MrpSuggestVoucherBp does not hold: each user's conversion rule of a target voucher type (kept in memory, by user
    /// and type), the count of suggestions, and their references.
    /// </summary>
    public partial class MrpSuggestVoucherBp
    {
        private static readonly Dictionary<string, MrpRuleDTO> rules = new Dictionary<string, MrpRuleDTO>();

        /// <summary>The user's rule for the target voucher type; a new one (no split, no merge) where none is saved.</summary>
        public MrpRuleDTO FindRule(string userID, string typeCode)
        {
            lock (rules)
            {
                MrpRuleDTO rule;
                return rules.TryGetValue(userID + "|" + typeCode, out rule) ? rule : new MrpRuleDTO { IdUser = userID, VoucherTypeCode = typeCode };
            }
        }

        /// <summary>Keeps the rule as its user's for its target voucher type.</summary>
        public void SaveRule(MrpRuleDTO mrpRuleDTO)
        {
            lock (rules)
            {
                rules[mrpRuleDTO.IdUser + "|" + mrpRuleDTO.VoucherTypeCode] = mrpRuleDTO;
            }
        }

        /// <summary>How many kept suggestions meet the where.</summary>
        public int FindTotalCount(MRPSuggestionDTO p0, string p1)
        {
            return new NewDTOPersister().GetCount(p0, p1);
        }

        /// <summary>Fills each suggestion's references from their ids.</summary>
        public void SyncReferenceProperty(List<MRPSuggestionDTO> p0)
        {
            foreach (MRPSuggestionDTO suggestion in p0)
            {
                Ufida.T.MP.BE.SyncReferenceHelper.SyncReferenceProperty(suggestion);
            }
        }
    }
}
