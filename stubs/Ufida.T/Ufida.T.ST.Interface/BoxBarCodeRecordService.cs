// Stand-in for the stock module's box bar code record (IBoxBarCodeRecord): keeps in memory, by voucher, the box bar codes that its lines carry.
using System.Collections.Generic;

namespace Ufida.T.ST.Interface
{
    public class BoxBarCodeRecordService : IBoxBarCodeRecord
    {
        private static readonly Dictionary<string, List<string>> records = new Dictionary<string, List<string>>();

        public void DoBoxBarCodeRecord(object saleDeliveryDTO)
        {
            List<string> codes = new List<string>();
            foreach (dynamic detail in ((dynamic)saleDeliveryDTO).SaleDeliveryDetails)
            {
                if (!string.IsNullOrEmpty((string)detail.BoxBarCodes))
                {
                    codes.Add((string)detail.BoxBarCodes);
                }
            }
            lock (records)
            {
                records[System.Convert.ToString(((dynamic)saleDeliveryDTO).ID)] = codes;
            }
        }

        public void UnDoBoxBarCodeRecord(object saleDeliveryDTO)
        {
            lock (records)
            {
                records.Remove(System.Convert.ToString(((dynamic)saleDeliveryDTO).ID));
            }
        }
    }
}
