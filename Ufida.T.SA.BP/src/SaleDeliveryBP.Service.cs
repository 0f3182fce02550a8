using System;
using System.Collections;
using System.Linq;
using Ufida.T.SA.DTO;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// The delivery service (ISaleDeliveryService), which the pages and the other sales BPs call: its finds are
    /// SaleDeliveryBP's own; these are the two members that the first commit's SaleDeliveryBP does not hold.
    /// </summary>
    public partial class SaleDeliveryBP : Ufida.T.SA.Interface.ISaleDeliveryService
    {
        /// <summary>Whether the delivery is being executed: a line of it is stocked out or invoiced.</summary>
        public bool IsExecuting(object orgInv)
        {
            SaleDeliveryDTO delivery = orgInv as SaleDeliveryDTO;
            return delivery != null && delivery.SaleDeliveryDetails.Any(line =>
                Convert.ToDecimal(line.SaleOutQuantity ?? 0m) != 0m || Convert.ToDecimal(line.InvoiceQuantity ?? 0m) != 0m);
        }

        /// <summary>
        /// The deliveries drawn from the self-distributed orders of the codes take the distribution's logistics state,
        /// as the orders themselves do (SaleOrderBP.UpdateBackDistributionSaleVoucherInfo).
        /// </summary>
        public void UpdateBackDistributionSaleVoucherInfo(object partCodes, DistributionUpdateBackVoucherEntity distributionInfo)
        {
            var codes = ((IEnumerable)partCodes ?? new object[0]).Cast<object>().Select(code => "'" + Convert.ToString(code).Replace("'", "''") + "'").ToList();
            if (codes.Count == 0 || distributionInfo == null)
            {
                return;
            }
            foreach (SaleDeliveryDTO delivery in FindList("SaleDeliveryDTO.SourceVoucherCode in (" + string.Join(",", codes) + ")"))
            {
                if (distributionInfo.TCLogisticsStatus != null || (distributionInfo.MustUpdateField != null && distributionInfo.MustUpdateField.Contains("TCLogisticsStatus")))
                {
                    delivery.LogisticsStatus = distributionInfo.TCLogisticsStatus;
                }
                base.Be.Update(delivery);
            }
        }
    }
}
