// Stand-in for the receivables module's receipts and payments (IArapReceivePayment), which no part holds: the
// receivables module isn't here, so no receipt has been made against any order.
using System;

namespace Ufida.T.ARAP.Interface
{
    public class ArapReceivePaymentService : IArapReceivePayment
    {
        public Ufida.T.EAP.Data.UFTable FindByRelation(object p0, object p1, string p2, string p3, int p4)
        {
            throw new NotImplementedException();
        }

        /// <summary>The receipts made against the order of the code: none.</summary>
        public System.Collections.IList GetListBySaleOrderOrPurchaseOrder(string fields, string code, bool p2)
        {
            return new System.Collections.ArrayList();
        }

        public Ufida.T.EAP.Data.UFTable FindTable(string p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
