// Stand-in for Ufida.T.EAP.Interface.IUserDefineExtendService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IUserDefineExtendService
    {
        int IsDefItemsExtending();

        void Config(Ufida.T.EAP.SystemObject.VoucherInfo voucher, string dtoName, Ufida.T.EAP.SystemObject.UserDefineItemInfo itemInfo, System.Collections.Generic.Dictionary<string, bool> userDict);

        void Create(Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo, string dtoName, System.Collections.Generic.IList<Ufida.T.EAP.SystemObject.UserDefineItemInfo> sysUserDefineItemList);

        void DelProAndOthers(Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo, string dtoName, System.Collections.Generic.IList<Ufida.T.EAP.SystemObject.UserDefineItemInfo> userDefineItemList);

        void Delete(Ufida.T.EAP.SystemObject.VoucherInfo uVoucherInfo, string dtoName, Ufida.T.EAP.SystemObject.UserDefineItemInfo defItem);

        void CreateDTOProperty(Ufida.T.EAP.SystemObject.VoucherInfo voucher, string dtoName, Ufida.T.EAP.SystemObject.UserDefineItemInfo userInfo, bool p3);
    }
}
