// Stand-in for Ufida.T.ARAP.Interface.IArapReceivePayment, which no part holds: written from its callers.
using System;

namespace Ufida.T.ARAP.Interface
{
    public interface IArapReceivePayment
    {
        Ufida.T.EAP.Data.UFTable FindByRelation(object p0, object p1, string p2, string p3, int p4);

        System.Collections.IList GetListBySaleOrderOrPurchaseOrder(string p0, string str, bool p2);

        Ufida.T.EAP.Data.UFTable FindTable(string p0, string p1);
    }
}
