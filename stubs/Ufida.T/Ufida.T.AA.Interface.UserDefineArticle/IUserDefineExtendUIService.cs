// Stand-in for Ufida.T.AA.Interface.UserDefineArticle.IUserDefineExtendUIService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.UserDefineArticle
{
    public interface IUserDefineExtendUIService
    {
        int GetExtendUserDefItemNum(string dtoName);

        int GetMaxExtendedUserDefineItemsCount();

        string GetNextDefItemTitle(Ufida.T.EAP.SystemObject.VoucherInfo voucher, string dtoName, object fieldName);

        string GetNextDefItemName(Ufida.T.EAP.SystemObject.VoucherInfo voucher, string dtoName, object fieldName);
    }
}
