// Stand-in for Ufida.T.EAP.Interface.IUserDefineExtendService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IUserDefineExtendService
    {
        int IsDefItemsExtending();

        void Config(Ufida.T.EAP.SystemObject.VoucherInfo voucher, string dtoName, Ufida.T.EAP.Aop.UserDefineItemInfo itemInfo, System.Collections.Generic.Dictionary<string, bool> userDict);
    }
}
