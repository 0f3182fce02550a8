// Stand-in for Ufida.T.SA.DTO.SCMCheckInventoryExpiry, which no part holds: the check of a sales voucher line's
// production and expiry dates, written from 006's delivery and invoice checks.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckInventoryExpiry
    {
        private readonly SaDetailDTO line;

        public SCMCheckInventoryExpiry()
        {
        }

        public SCMCheckInventoryExpiry(Ufida.T.SA.DTO.SaleInvoiceDTO currentDTO, Ufida.T.SA.DTO.SaleInvoiceDetailDTO item)
        {
            line = item;
        }

        public SCMCheckInventoryExpiry(object currentDTO, SaleDeliveryDetailDTO deliveryDetailDTO)
        {
            line = deliveryDetailDTO;
        }

        /// <summary>Refuses a line of an inventory kept by its shelf life (IsQualityPeriod) without its production or expiry
        /// date, and one that expires before it was produced.</summary>
        public IList<System.Exception> Check()
        {
            var refusals = new List<Exception>();
            if (line.Inventory == null || !line.Inventory.IsQualityPeriod)
            {
                return refusals;
            }
            string number = SCMCheckPub.TransCodeToIndex(line.Code);
            if (line.ProductionDate == DateTime.MinValue || line.ExpiryDate == DateTime.MinValue)
            {
                refusals.Add(new Ufida.T.EAP.ErrorInfo.BusinessException("SCM_UA9900004", "第" + number + "行的生产日期和失效日期不能为空")
                    { Variables = new List<string> { number, "ExpiryDate" } });
            }
            else if (line.ExpiryDate < line.ProductionDate)
            {
                refusals.Add(new Ufida.T.EAP.ErrorInfo.BusinessException("SCM_UA9900004", "第" + number + "行的失效日期早于生产日期")
                    { Variables = new List<string> { number, "ExpiryDate" } });
            }
            return refusals;
        }
    }
}
