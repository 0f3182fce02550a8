// Stand-in for Ufida.T.UA.MP.MrpPra.FindByRelation.IFindMrpPraByRelation, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.MP.MrpPra.FindByRelation
{
    public interface IFindMrpPraByRelation
    {
        Ufida.T.EAP.Data.UFTable FindByRelation(object relationVoucherId, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO voucherType, string selectedFields, string orderFields);
    }
}
