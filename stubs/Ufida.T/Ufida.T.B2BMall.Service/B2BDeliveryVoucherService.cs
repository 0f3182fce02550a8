// Stand-in for the B2B mall's delivery voucher service (the mall is an outside cloud server, not rebuilt): which of the
// sale delivery's user-defined text fields carry the express company and the tracking number to the mall. The enabled
// ones are the public header items of text fields (…defnvc…) that the user-defined item service keeps; the mapping
// given to it is kept in memory.
using System;
using System.Collections.Generic;
using Ufida.T.B2BMall.Interface;

namespace Ufida.T.B2BMall.Service
{
    public class B2BDeliveryVoucherService : IB2BDeliveryVoucherService
    {
        private Tuple<string, string> mapped;

        /// <summary>The delivery voucher's enabled user-defined text fields: each public header item of a text field that
        /// applies, its title by its field name.</summary>
        public Dictionary<string, string> GetVoucherEnabledDefnvcs()
        {
            var enabled = new Dictionary<string, string>();
            var items = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IUserDefineService>().GetPubUserDefineItems(1);
            foreach (Ufida.T.EAP.SystemObject.UserDefineItemInfo item in items)
            {
                string field = Convert.ToString(item.FieldName);
                if (item.Apply && field.IndexOf("defnvc", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    enabled[field] = item.Title;
                }
            }
            return enabled;
        }

        public Tuple<string, string> GetMappedUserDefnvc()
        {
            return mapped;
        }

        public void SaveMappedUserDefnvc(string userDefnvc1, string userDefnvc2)
        {
            mapped = Tuple.Create(userDefnvc1, userDefnvc2);
        }
    }
}
