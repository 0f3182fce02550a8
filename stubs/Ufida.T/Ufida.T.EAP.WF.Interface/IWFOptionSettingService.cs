// Stand-in for Ufida.T.EAP.WF.Interface.IWFOptionSettingService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WF.Interface
{
    public interface IWFOptionSettingService
    {
        bool CanUpdateVoucher(string bizCode, string p1);

        bool CanUpdateVoucherDelRows(string bizCode, string p1);

        bool CanUpdateVoucherInsertRows(string bizCode, string p1);

        bool CanUpdateVoucherAttachment(string bizCode, string p1);

        void Updata(string bizCode, string item, string p2, string p3);
    }
}
