// Stand-in for Ufida.T.GeneratedBillManager.MP.ManufactureReport.IManufactureReportConvert, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.GeneratedBillManager.MP.ManufactureReport
{
    public interface IManufactureReportConvert
    {
        Ufida.T.MP.DTO.ManufactureReportDTO ConvertFromSourceVoucherDetailIds(Ufida.T.MP.DTO.ManufactureReportDTO previousDTO, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceVoucherType, IList<object> sourceDetailIds, Dictionary<string, object> parameters);

        Ufida.T.MP.DTO.ManufactureReportDTO ConvertFromSourceVoucherId(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceVoucherType, object sourceVoucherId, Dictionary<string, object> parameters);
    }
}
