// Stand-in for Ufida.T.EAP.Interface.IUserDefineService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Interface
{
    public interface IUserDefineService
    {
        Ufida.T.EAP.Domains.DTOInfo GetRefSetDtoInfoByDtoName(string dtoName);

        IList<Ufida.T.EAP.Domains.DTOInfo> getBaseDtoList();

        Ufida.T.EAP.Aop.UserDefineItemInfo GetUserDefineItemInfoByName(string fieldName, int p1);

        IList<Ufida.T.EAP.Aop.UserDefineItemInfo> GetUserDefineItems(Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo, object dtoName);
    }
}
