// Stand-in for Ufida.T.SA.DTO.SaleOrderUpdateBackFactory, which no part holds: what a voucher made from sale orders changes on them.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    using DTO = Ufida.T.EAP.Domains.DTO;

    public class SaleOrderUpdateBackFactory
    {
        /// <summary>The update-back of the source voucher type: deliveries (SA04) execute the orders' quantities; other types are not here.</summary>
        public static SaleOrderUpdateBackFactory GetInstance(DTO newDTO, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO voucherTypeDTO)
        {
            if (!(newDTO is SaleDeliveryDTO) && newDTO != null)
            {
                throw new NotSupportedException("No update-back of sale orders from " + newDTO.GetType().Name);
            }
            return new SaleOrderUpdateBackFactory();
        }

        /// <summary>The order lines that the delivery's lines name (by the order's code and the line's ID), each with its executed quantity
        /// raised by the new delivery's quantity and lowered by the old one's.</summary>
        public IList<DTO> GetUpdateBackInfo(DTO newDTO, DTO oldDTO, string operationType)
        {
            List<DTO> changed = new List<DTO>();
            Dictionary<SaleOrderDetailDTO, decimal> change = new Dictionary<SaleOrderDetailDTO, decimal>();
            Apply(newDTO as SaleDeliveryDTO, 1, change);
            Apply(oldDTO as SaleDeliveryDTO, -1, change);
            foreach (KeyValuePair<SaleOrderDetailDTO, decimal> line in change)
            {
                line.Key.ExecutedQuantity = line.Key.ExecutedQuantity.GetValueOrDefault() + line.Value;
                changed.Add(line.Key);
            }
            return changed;
        }

        /// <summary>Whether the change would execute an order line beyond its quantity.</summary>
        public bool ValidateExecuteExceed(DTO newDTO, DTO oldDTO, string operationType)
        {
            Dictionary<SaleOrderDetailDTO, decimal> change = new Dictionary<SaleOrderDetailDTO, decimal>();
            Apply(newDTO as SaleDeliveryDTO, 1, change);
            Apply(oldDTO as SaleDeliveryDTO, -1, change);
            return System.Linq.Enumerable.Any(change, line => line.Key.ExecutedQuantity.GetValueOrDefault() + line.Value > line.Key.Quantity.GetValueOrDefault());
        }

        private static void Apply(SaleDeliveryDTO delivery, int sign, Dictionary<SaleOrderDetailDTO, decimal> change)
        {
            if (delivery == null)
            {
                return;
            }
            Ufida.T.SA.Interface.ISaleOrderService orders = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SA.Interface.ISaleOrderService;
            foreach (SaleDeliveryDetailDTO line in delivery.SaleDeliveryDetails)
            {
                string code = Convert.ToString((object)line.SourceVoucherCode);
                SaleOrderDTO order = string.IsNullOrEmpty(code) ? null : orders.FindByCode(code);
                SaleOrderDetailDTO source = order == null ? null : System.Linq.Enumerable.FirstOrDefault(order.SaleOrderDetails, d => Convert.ToString(d.ID) == line.SourceVoucherDetailId.ToString());
                if (source == null)
                {
                    continue;
                }
                source.SaleOrder = order;
                decimal quantity;
                change.TryGetValue(source, out quantity);
                change[source] = quantity + sign * line.Quantity.GetValueOrDefault();
            }
        }
    }
}
