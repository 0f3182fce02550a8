// Stand-in for Ufida.T.UA.MP.ManufactureReport.Convert.ManufactureReportConvertFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.MP.ManufactureReport.Convert
{
    public class ManufactureReportConvertFactory
    {
        public static Ufida.T.GeneratedBillManager.MP.ManufactureReport.IManufactureReportConvert GetInstance(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceVoucherType)
        {
            throw new NotImplementedException();
        }
    }
}
