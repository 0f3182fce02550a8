// Stand-in for Ufida.T.SM.VoucherSetting.Interface.ITransferredCodeInfoService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.VoucherSetting.Interface
{
    public interface ITransferredCodeInfoService
    {
        IList<Ufida.T.SM.VoucherSetting.DTO.TransferredCodeInfoDTO> GetAllTransferredCodeItems(string id);

        void ChangeTransferredCode(IList<Ufida.T.SM.VoucherSetting.DTO.TransferredCodeInfoDTO> items);
    }
}
