// Stand-in for Ufida.T.EAP.Interface.IUserDefineService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Interface
{
    public interface IUserDefineService
    {
        Ufida.T.EAP.Domains.DTOInfo GetRefSetDtoInfoByDtoName(string dtoName);

        IList<Ufida.T.EAP.Domains.DTOInfo> getBaseDtoList();

        Ufida.T.EAP.SystemObject.UserDefineItemInfo GetUserDefineItemInfoByName(string fieldName, int p1);

        IList<Ufida.T.EAP.SystemObject.UserDefineItemInfo> GetUserDefineItems(Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo, object dtoName);

        void SaveUserDefineItems(Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo, string dtoName, object userDefineItemList);

        void SaveUserDefineItems(Ufida.T.EAP.SystemObject.VoucherInfo voucherAssInfo, string dtoName, object userDefineItemList, bool p3);

        void ClearCurSession();

        bool IsDateTime(string idDto, string fldName);

        List<Ufida.T.EAP.SystemObject.UserDefineItemInfo> GetPubUserDefineItems(int p0);

        bool GetPropertyCustomuse(string dtoName, string fieldName);

        bool IsUserDefItemHasData(Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo, string dtoName, string fieldName, string type);

        bool IsDefItemsUsedInOthers(string dtoName, string fieldName);

        string IsDefItemsUsedInRptExp(string voucherName, string dtoName, string fieldName);
    }
}
