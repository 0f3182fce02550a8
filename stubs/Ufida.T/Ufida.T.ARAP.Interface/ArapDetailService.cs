// Stand-in for the receivables module's detail service (IArapDetail), which no part holds: the receivables (advance
// receipts and settlements against a sale order) are not kept here, so each instalment has none received.
using System;
using System.Collections.Generic;

namespace Ufida.T.ARAP.Interface
{
    public class ArapDetailService : IArapDetail
    {
        public void GetReceivePlanInfo(List<Ufida.T.ARAP.DTO.ReceivePlanInfo> plainList)
        {
            foreach (Ufida.T.ARAP.DTO.ReceivePlanInfo plan in plainList)
            {
                plan.PrepayAmount = 0m;
                plan.SettleAmount = 0m;
            }
        }
    }
}
