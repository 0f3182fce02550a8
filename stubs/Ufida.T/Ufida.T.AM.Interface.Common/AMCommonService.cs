// Stand-in for the asset module's IAMCommonService, which no part holds: the later vouchers that block deleting or
// un-approving the given ones. It keeps the later vouchers that were made from each voucher in memory.
using System.Collections;
using System.Collections.Generic;

namespace Ufida.T.AM.Interface.Common
{
    public class AMCommonService : IAMCommonService
    {
        private readonly Dictionary<string, List<string>> laterVouchers = new Dictionary<string, List<string>>();

        /// <summary>Records a later voucher (its code) that was made from the voucher of the given type and Id.</summary>
        public void AddLaterVoucher(string voucherType, string id, string laterCode)
        {
            lock (laterVouchers)
            {
                List<string> codes;
                if (!laterVouchers.TryGetValue(voucherType + "/" + id, out codes))
                {
                    laterVouchers[voucherType + "/" + id] = codes = new List<string>();
                }
                codes.Add(laterCode);
            }
        }

        /// <summary>One message for each later voucher of each given voucher (Ids and Codes in the same order).</summary>
        public IList GetVoucherInfoAfterVoucher(string[] idArrays, string[] codeArrays, string voucherType, bool p3)
        {
            var messages = new ArrayList();
            lock (laterVouchers)
            {
                for (int i = 0; i < idArrays.Length; i++)
                {
                    List<string> codes;
                    if (laterVouchers.TryGetValue(voucherType + "/" + idArrays[i], out codes))
                    {
                        foreach (string code in codes)
                        {
                            messages.Add(codeArrays[i] + (p3 ? " 不能弃审: " : " 不能删除: ") + code);
                        }
                    }
                }
            }
            return messages;
        }
    }
}
