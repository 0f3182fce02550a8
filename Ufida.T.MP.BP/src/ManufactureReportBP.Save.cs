using System.Collections.Generic;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Util;
using Ufida.T.MP.Interface;
using Ufida.T.QM.Interface;
using Ufida.T.ST.Interface;
using Ufida.T.SW.Interface;
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// The save steps that Create and Update call and the first commit doesn't hold for manufacture reports: a report
    /// takes its own defaults (SetDefaultValue), a new one is checked as any saved one (CheckSave), as a manufacture
    /// order's CheckCreate does, and a revised one brings the vouchers generated from it along, as AutoCreateVoucher
    /// generates them for a new one; a deleted or unaudited one takes them away (AutoDeleteVoucher).
    /// </summary>
    public partial class ManufactureReportBP
    {
        private void SetDefaultValueForCreate(ManufactureReportDTO dto)
        {
            SetDefaultValue(dto);
        }

        private void SetDefaultValueForUpdate(ManufactureReportDTO dto)
        {
            SetDefaultValue(dto);
        }

        private void CheckCreate(ManufactureReportDTO dto)
        {
            CheckSave(dto);
        }

        /// <summary>Updates each kind of voucher generated from the report whose lines changed against the saved report.</summary>
        private void AutoUpdateVoucher(ManufactureReportDTO dto)
        {
            ManufactureReportDTO oldDto = dto.GetDynamicFieldValue("__old_dto__") as ManufactureReportDTO;
            Dictionary<string, int> returnValue = new Dictionary<string, int>();
            bool productReceive = this.IsAutoGenerateProductReceive(dto, oldDto);
            bool productArrival = this.IsAutoGenerateProductArrival(dto, oldDto);
            bool processTransfer = this.IsAutoGenerateProcessTransfer(dto, oldDto);
            bool qualityFirstArrival = this.IsAutoGenerateQualityFirstArrival(dto, oldDto);
            bool qualityProcessArrival = this.IsAutoGenerateQualityProcessArrival(dto, oldDto);
            ServiceMethodResvol.UserCtrlCommitTrans();
            if (productReceive)
            {
                returnValue = AutoGenerateProductReceive(returnValue, dto, "Update");
            }
            if (productArrival)
            {
                returnValue = AutoGenerateProductArrival(returnValue, dto, "Update");
            }
            if (processTransfer)
            {
                returnValue = AutoGenerateProcessTransfer(returnValue, dto, "Update");
            }
            if (qualityFirstArrival)
            {
                returnValue = AutoGenerateFirstArrival(returnValue, dto, "Update");
            }
            if (qualityProcessArrival)
            {
                returnValue = AutoGenerateProcessArrival(returnValue, dto, "Update");
            }
            if (returnValue.Count > 0)
            {
                dto.SetDynamicFieldValue("AutoGenerateProductReceive", returnValue);
            }
        }

        /// <summary>
        /// Takes away each kind of voucher that the deleted or unaudited report generated: the IsAutoGenerate checks read
        /// a missing new report as a delete, and each kind they find is handed to its service as the report updated to none.
        /// </summary>
        private void AutoDeleteVoucher(ManufactureReportDTO dto)
        {
            bool productReceive = this.IsAutoGenerateProductReceive(null, dto);
            bool productArrival = this.IsAutoGenerateProductArrival(null, dto);
            bool processTransfer = this.IsAutoGenerateProcessTransfer(null, dto);
            bool qualityFirstArrival = this.IsAutoGenerateQualityFirstArrival(null, dto);
            bool qualityProcessArrival = this.IsAutoGenerateQualityProcessArrival(null, dto);
            ServiceMethodResvol.UserCtrlCommitTrans();
            if (productReceive)
            {
                (ServiceFactory.getService() as IProductReceive).AutoGenUpdate(dto, null);
            }
            if (productArrival)
            {
                (ServiceFactory.getService() as IQualityProductArrival).AutoGenUpdate(dto, null);
            }
            if (processTransfer)
            {
                (ServiceFactory.getService() as IProcessTransfer).AutoUpdate(null, dto);
            }
            if (qualityFirstArrival)
            {
                (ServiceFactory.getService() as IQualityFirstArrival).AutoGenUpdate(dto, null);
            }
            if (qualityProcessArrival)
            {
                (ServiceFactory.getService() as IQualityProcessArrival).AutoGenUpdate(dto, null);
            }
        }
    }
}
