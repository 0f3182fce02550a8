// Stand-in for VoucherItemKeyVlaue, a data item of the message template card (its text and query path) as the card's
// script posts it, which no part holds.
namespace Ufida.T.SM.MessageCenter.DTO
{
    public class VoucherItemKeyVlaue
    {
        public string ItemKey { get; set; }

        public string ItemValue { get; set; }
    }
}
