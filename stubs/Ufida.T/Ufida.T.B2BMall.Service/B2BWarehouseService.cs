// Stand-in for the B2B mall's warehouse list (IB2BWarehouse): the warehouses whose stock may be uploaded to the mall,
// read from the warehouse archive (AA_Warehouse: those not disabled); none is selected until the stock settings say so.
using System;
using System.Data;
using Ufida.T.EAP.Privilege.Interface;

namespace Ufida.T.B2BMall.Service
{
    public class B2BWarehouseService : IB2BWarehouse
    {
        /// <summary>The warehouses (Id, Selected "0", Code, Name), by code.</summary>
        public DataTable GetUploadedDataSource()
        {
            return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable(
                "select id as \"Id\", '0' as \"Selected\", code as \"Code\", name as \"Name\" from AA_Warehouse where coalesce(disabled, 0) = 0 order by code, id");
        }
    }
}
