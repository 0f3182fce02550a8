// Stand-in for Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.VoucherSetting.Interface
{
    public interface IVoucherTypeService
    {
        System.Collections.IList FindList(string p0);

        bool IsNeedAudit(string voucherTypeCode);

        string GetVoucherNewCodeAlwaysAuto(Ufida.T.MP.DTO.ManufactureReportDTO dto, Dictionary<string, string> paras);
    }
}
