// Stand-in for Ufida.T.SA.DTO.SaleOrderUpdateBackFactory, which no part holds: what a voucher made from sale orders changes on them
// (a delivery their executed quantity, a manufacture order their manufactured quantity).
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    using DTO = Ufida.T.EAP.Domains.DTO;

    public class SaleOrderUpdateBackFactory
    {
        /// <summary>The update-back of the source voucher type: deliveries (SA04) and manufacture orders (MP05); other types are not here.</summary>
        public static SaleOrderUpdateBackFactory GetInstance(DTO newDTO, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO voucherTypeDTO)
        {
            if (!(newDTO is SaleDeliveryDTO) && !(newDTO is Ufida.T.MP.DTO.ManufactureOrderDTO) && newDTO != null)
            {
                throw new NotSupportedException("No update-back of sale orders from " + newDTO.GetType().Name);
            }
            return new SaleOrderUpdateBackFactory();
        }

        /// <summary>The order lines that the voucher's lines name (by the order's code and the line's ID), each with its executed
        /// (a manufacture order's: manufactured) quantity raised by the new voucher's quantity and lowered by the old one's (a
        /// deleted manufacture order is given as the new one).</summary>
        public IList<DTO> GetUpdateBackInfo(DTO newDTO, DTO oldDTO, string operationType)
        {
            List<DTO> changed = new List<DTO>();
            Dictionary<SaleOrderDetailDTO, decimal> change = new Dictionary<SaleOrderDetailDTO, decimal>();
            Apply(newDTO, operationType == "Delete" ? -1 : 1, change);
            Apply(oldDTO, -1, change);
            bool manufactured = (newDTO ?? oldDTO) is Ufida.T.MP.DTO.ManufactureOrderDTO;
            foreach (KeyValuePair<SaleOrderDetailDTO, decimal> line in change)
            {
                if (manufactured)
                {
                    line.Key.ManufactureQuantity = line.Key.ManufactureQuantity.GetValueOrDefault() + line.Value;
                }
                else
                {
                    line.Key.ExecutedQuantity = line.Key.ExecutedQuantity.GetValueOrDefault() + line.Value;
                }
                changed.Add(line.Key);
            }
            return changed;
        }

        /// <summary>Whether the change would execute an order line beyond its quantity.</summary>
        public bool ValidateExecuteExceed(DTO newDTO, DTO oldDTO, string operationType)
        {
            Dictionary<SaleOrderDetailDTO, decimal> change = new Dictionary<SaleOrderDetailDTO, decimal>();
            Apply(newDTO, 1, change);
            Apply(oldDTO, -1, change);
            return System.Linq.Enumerable.Any(change, line => line.Key.ExecutedQuantity.GetValueOrDefault() + line.Value > line.Key.Quantity.GetValueOrDefault());
        }

        private static void Apply(DTO voucher, int sign, Dictionary<SaleOrderDetailDTO, decimal> change)
        {
            System.Collections.IEnumerable lines = voucher is SaleDeliveryDTO ? (System.Collections.IEnumerable)((SaleDeliveryDTO)voucher).SaleDeliveryDetails
                : voucher is Ufida.T.MP.DTO.ManufactureOrderDTO ? ((Ufida.T.MP.DTO.ManufactureOrderDTO)voucher).ManufactureOrderDetails : null;
            if (lines == null)
            {
                return;
            }
            Ufida.T.SA.Interface.ISaleOrderService orders = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SA.Interface.ISaleOrderService;
            foreach (DTO line in lines)
            {
                string code = Convert.ToString(line.GetFieldValue("SourceVoucherCode"));
                SaleOrderDTO order = string.IsNullOrEmpty(code) ? null : orders.FindByCode(code);
                SaleOrderDetailDTO source = order == null ? null : System.Linq.Enumerable.FirstOrDefault(order.SaleOrderDetails, d => Convert.ToString(d.ID) == Convert.ToString(line.GetFieldValue("SourceVoucherDetailId")));
                if (source == null)
                {
                    continue;
                }
                source.SaleOrder = order;
                decimal quantity;
                change.TryGetValue(source, out quantity);
                change[source] = quantity + sign * Convert.ToDecimal(line.GetFieldValue("Quantity"));
            }
        }
    }
}
