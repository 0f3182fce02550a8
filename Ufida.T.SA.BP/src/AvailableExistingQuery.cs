/*
 * Fills stock figures on sale order lines. The per-line path builds a query DTO from a line's
 * inventory and asks the current-stock service, then copies four quantities back onto that line.
 * The batch path tags the whole order with voucher type, business type and a filtered source type,
 * then hands the order to the service in one call. The order-level overload without a source type
 * runs the per-line method over every detail.
 */
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.ST.Interface;
using Ufida.T.ST.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.DataStruct.Entity;

namespace Ufida.T.SA.BP
{
    public class AvailableExistingQuery
    {
        public void SetAvailableExisting(SaleOrderDTO saleOrderDTO)
        {
            foreach (SaleOrderDetailDTO saleOrderDetailDTO in saleOrderDTO.SaleOrderDetails)
            {
                SetAvailableExisting(saleOrderDetailDTO);
            }
        }

        /// <summary>
        /// Lines without an inventory are left untouched. Otherwise the query DTO gets the line's
        /// inventory, its dynamic properties and the sale-order voucher type, and the service's
        /// results are read back from that same DTO after the call.
        /// </summary>
        public virtual void SetAvailableExisting(SaleOrderDetailDTO detailDTO)
        {
            if (detailDTO.Inventory != null)
            {
                ICurrentStock currentStock = ServiceFactory.getService() as ICurrentStock;
                QueryParamDTO paramDTO = new QueryParamDTO();
                paramDTO.VoucherType = VoucherType.SaleOrder;
                paramDTO.Inventory = detailDTO.Inventory;
                paramDTO.Idinventory = detailDTO.Idinventory;
                paramDTO.CopyDynamicPropsFromDto(detailDTO);
                currentStock.GetVoucherCurentStock(paramDTO);
                detailDTO.ExistingQuantity = paramDTO.ExistingQuantity;
                detailDTO.AvailableQuantity = paramDTO.AvailableQuantity;
                detailDTO.ExistingCompositionQuantity = paramDTO.ExistingCompositionQuantity;
                detailDTO.AvailableCompositionQuantity = paramDTO.AvailableCompositionQuantity;
            }
        }

        public void SetAvailableExisting(SaleOrderDTO saleOrderDTO, string sourceVoucherTypeCode)
        {
            ICurrentStock currentStock = ServiceFactory.getService() as ICurrentStock;
            saleOrderDTO.SetDynamicFieldValue(SCMEnum.VoucherTypeCode, BusinessVoucherTypeEnum.SA.SaleOrder);
            saleOrderDTO.SetDynamicFieldValue(SCMEnum.BusiTypeCode, saleOrderDTO.BusinessType.Code);
            // Only a sale-quotation source type is passed on; any other value, including null, is
            // stored as null.
            if (sourceVoucherTypeCode != BusinessVoucherTypeEnum.SA.SaleQuotation)
            {
                sourceVoucherTypeCode = null;
            }
            saleOrderDTO.SetDynamicFieldValue(SCMEnum.SourceVoucherTypeCode, sourceVoucherTypeCode);
            currentStock.GetBatchVoucherCurentStock(saleOrderDTO);
        }
    }
}
