// Stand-in for Ufida.T.ST.Interface.ITransferToManufactureOrder, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.ST.Interface
{
    public interface ITransferToManufactureOrder
    {
        Ufida.T.MP.DTO.ManufactureOrderDTO ConvertFromSourceVoucherDetailIds(Ufida.T.MP.DTO.ManufactureOrderDTO manufactureOrderDTO, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceVoucherType, IList<object> detailIds, Dictionary<string, object> relationDictionary);

        Ufida.T.MP.DTO.ManufactureOrderDTO ConvertFromSourceVoucherId(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceVoucherType, object sourceVoucherId, Dictionary<string, object> parameters);

        IList<Ufida.T.MP.DTO.ManufactureOrderDTO> ConvertFromSourceDetailDTOList(IList<Ufida.T.EAP.Domains.DTO> sourceVoucherDetailDTOs, Dictionary<string, object> parameters);
    }
}
