// Stand-in for the supply chain's multi-organisation collaboration (head office and branches), which isn't set up
// here: no organisation collaborates, so its checks pass, it has no settings and it records nothing.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMCollaborate
    {
        /// <summary>Whether the receiving warehouse's organisation may take the customer's order: with no collaboration set up, any may.</summary>
        public void CheckReceiveWarehouseOrgan(object warehouseOrgan, object customerOrgan)
        {
        }

        /// <summary>Whether a voucher made for a collaborating organisation is saved and audited there: none collaborates.</summary>
        public bool[] GetCollaborateVoucherSaveAndAuditFlag(object voucherTypeCode, object bizCode)
        {
            return new bool[] { false, false };
        }

        /// <summary>The head office's collaboration setting for the organisation and warehouse: none is set up.</summary>
        public dynamic GetHeaderQuartersCollaborateSetting(object idMarketingOrgan, object idWarehouse)
        {
            return null;
        }

        public void CheckCollaborateSettingDTOAuditorUser(object setting)
        {
        }

        /// <summary>Records a voucher's collaboration state: with no collaboration set up, there is none to record.</summary>
        public void UpdateCollaborate(params object[] voucher)
        {
        }
    }
}
