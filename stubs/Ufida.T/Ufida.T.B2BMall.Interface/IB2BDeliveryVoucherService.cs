// Stand-in for Ufida.T.B2BMall.Interface.IB2BDeliveryVoucherService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.B2BMall.Interface
{
    public interface IB2BDeliveryVoucherService
    {
        Dictionary<string, string> GetVoucherEnabledDefnvcs();

        Tuple<string, string> GetMappedUserDefnvc();

        void SaveMappedUserDefnvc(string userDefnvc1, string userDefnvc2);
    }
}
