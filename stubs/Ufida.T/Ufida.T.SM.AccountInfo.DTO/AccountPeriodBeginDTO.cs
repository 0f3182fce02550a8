// Stand-in for Ufida.T.SM.AccountInfo.DTO.AccountPeriodBeginDTO, which no part holds: an opening balance (of an account,
// of one of its auxiliary items, or a detail of one), debit positive.

namespace Ufida.T.SM.AccountInfo.DTO
{
    public class AccountPeriodBeginDTO
    {
        public string AccountCode { get; set; }

        /// <summary>The auxiliary item (partner, department, ...) that the balance is kept for; empty for an account's own.</summary>
        public string AuxItem { get; set; }

        /// <summary>The detail of an auxiliary balance (a document's code); empty for the others.</summary>
        public string Detail { get; set; }

        public decimal Amount { get; set; }
    }
}
