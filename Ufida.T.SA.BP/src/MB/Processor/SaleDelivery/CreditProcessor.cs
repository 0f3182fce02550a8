/*
 * Decides whether a mobile sale delivery is subject to credit control and, if so, runs the check
 * through the sale control service, tagging any business exception with submit flags before
 * rethrowing it.
 */
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Aop;
using Ufida.T.SA.Interface;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SCM.DTO;

namespace Ufida.T.SA.BP.MB.Processor.SaleDelivery
{
	public class CreditProcessor
	{
        private void CreditControl(SaleDeliveryDTO saleDeliveryDTO,string opt)
        {
            ISaleOptionService iso = ServiceFactory.getService() as ISaleOptionService;
            bool creditOccasionSave = SCMCredit.CreditControlOccasion == "SAVE";
            bool hasAuditStatus = iso.NeedAudit("SA04");
            bool noProcessMerge = !SCMOption.HasSAProcessMerge();
            // The check runs when deliveries need no audit, process merging is on, the delivery is
            // an automatic sale-out, or credit control happens on save.
            if ((!hasAuditStatus || !noProcessMerge || saleDeliveryDTO.IsAutoSaleOut) || creditOccasionSave)
            {
                if (hasAuditStatus && !creditOccasionSave)
                {
                    // With auditing on and control not on save, the caller's operation is replaced
                    // so the check runs as an audit.
                    opt = "Audit";
                }
                bool creditSubmit = bool.Parse(saleDeliveryDTO.GetFieldValue("customercreditsubmit").ToString());
                bool availableSubmit = bool.Parse(saleDeliveryDTO.GetFieldValue("clerkcreditsubmit").ToString());
                // The service is skipped only when both flags are already true.
                if (!(creditSubmit && availableSubmit))
                {
                    try
                    {
                        (ServiceFactory.getService() as ISaleControlService).CreditControlForMoblie(saleDeliveryDTO,
                            creditSubmit, availableSubmit, opt);
                    }
                    catch (BusinessException ex)
                    {
                        ex.Data.Add("PriceSubmit", true);
                        ex.Data.Add("AvailableSubmit", true);
                        ex.Data.Add("AmountSubmit", true);
                        throw ex;
                    }
                }
            }
        }
	}
}
