// Stand-in for the replenishment service (IRRAService): the warehouse that a store replenishes into, as the store
// archive (AA_DR_Store) names it in the warehouse archive (AA_Warehouse).
using System;
using Ufida.T.EAP.Privilege.Interface;

namespace Ufida.T.DI.Service
{
    public class RRAService : IRRAService
    {
        /// <summary>The store's warehouse, or null.</summary>
        public dynamic GetStoreWarehouseByStore(string storeID)
        {
            long id;
            if (!long.TryParse(storeID, out id))
            {
                return null;
            }
            object warehouse = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("select idwarehouse from AA_DR_Store where id = @id",
                new System.Collections.Generic.Dictionary<string, object> { { "@id", id } })["idwarehouse"];
            return warehouse == null || warehouse == DBNull.Value ? null : Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.IWarehouseService>().FindById(warehouse.ToString());
        }
    }
}
