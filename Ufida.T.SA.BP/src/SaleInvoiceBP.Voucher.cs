using System.Linq;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SA.DTO;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// The invoice's own create, audit, unaudit and delete, which the first commit's SaleInvoiceBP does not hold
    /// (SaleInvoiceImoport creates through it, HandleSaleInvoiceFutureGrossProfitVoucher reads what it saved): the
    /// steps of SaleDeliveryBP's, with the lines from deliveries written back through SaleInvoiceUpdateSourceBackBPFactory.
    /// </summary>
    public partial class SaleInvoiceBP : Ufida.T.EAP.Privilege.Interface.ISaleInvoiceService
    {
        public override void Create(SaleInvoiceDTO saleInvoiceDTO)
        {
            base.Create(saleInvoiceDTO);
            base.Be.Create(saleInvoiceDTO);
            SCMVoucherCode.SetVoucherCodeForCreate("SA05", saleInvoiceDTO);
            UpdateSourceBack(saleInvoiceDTO, "Create");
        }

        public override void Audit(SaleInvoiceDTO saleInvoiceDTO)
        {
            //在审核之前检查是否已经审核
            if (saleInvoiceDTO.VoucherState.Id.Equals(Ufida.T.SA.DTO.VoucherState.Effective.Id))
            {
                throw new BusinessException("UA_Common_Biz_Voucher_007");
            }
            base.Be.Audit(saleInvoiceDTO);
        }

        public override void Unaudit(SaleInvoiceDTO saleInvoiceDTO)
        {
            base.Be.Unaudit(saleInvoiceDTO);
        }

        public override void Delete(SaleInvoiceDTO saleInvoiceDTO)
        {
            UpdateSourceBack(saleInvoiceDTO, "Delete");
            base.Be.Delete(saleInvoiceDTO);
        }

        /// <summary>Writes the lines that come from other vouchers back to them; a create that they refuse is undone.</summary>
        private void UpdateSourceBack(SaleInvoiceDTO saleInvoiceDTO, string operateType)
        {
            if (saleInvoiceDTO.SaleInvoiceDetails == null || !saleInvoiceDTO.SaleInvoiceDetails.Any(detail => detail.SourceVoucherDetailId != null))
            {
                return;
            }
            IUpdateBack<SaleInvoiceDTO> updateBack = SaleInvoiceUpdateSourceBackBPFactory.Instance.Create(saleInvoiceDTO);
            saleInvoiceDTO.SetDynamicFieldValue("__UpdateBackOperateType__", operateType);
            if (operateType == "Delete")
            {
                updateBack.DeleteSetSourceRelation(saleInvoiceDTO);
                updateBack.Delete(saleInvoiceDTO);
                return;
            }
            try
            {
                updateBack.CreateSetSourceRelation(saleInvoiceDTO);
                updateBack.Create(saleInvoiceDTO);
            }
            catch
            {
                base.Be.Delete(saleInvoiceDTO);
                throw;
            }
        }
    }
}
