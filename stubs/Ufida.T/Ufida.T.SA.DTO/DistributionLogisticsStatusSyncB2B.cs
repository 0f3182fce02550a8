// Stand-in for Ufida.T.SA.DTO.DistributionLogisticsStatusSyncB2B, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class DistributionLogisticsStatusSyncB2B
    {
        public dynamic OrigLogisticsStatus { get; set; }
        public dynamic NewLogisticsStatus { get; set; }
        public List<object> VoucherIds { get; set; }

        public static string GetKey(object logisticsStatus, object tCLogisticsStatus)
        {
            throw new NotImplementedException();
        }
    }
}
