// Stand-in for Ufida.T.DI.UIP.RRA.RRADefaultWhereTemplate, which no part holds: written from its callers.
using System;

namespace Ufida.T.DI.UIP.RRA
{
    public class RRADefaultWhereTemplate
    {
        public string DefaultStoreOrwarehouseReplenishmentRule { get; set; }
        public string DefaultCustomerReplenishmentRule { get; set; }
        public string DefaultWarehouseWhere { get; set; }
    }
}
