// Stand-in for Ufida.T.SM.AccountInfo.DTO.AccountPeriodBeginDTO, which no part holds: an opening balance (of an account,
// of one of its auxiliary items, or a detail of one), debit positive.

namespace Ufida.T.SM.AccountInfo.DTO
{
    public class AccountPeriodBeginDTO
    {
        public string AccountCode { get; set; }

        public decimal Amount { get; set; }
    }
}
