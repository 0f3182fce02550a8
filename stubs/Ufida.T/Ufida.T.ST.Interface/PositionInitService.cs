// Stand-in for the stock module's location entry service (IPositionInit), which no part holds: a voucher line's quantities
// in several locations are the rows of ST_MultiLocationDetail, each location one of AA_InventoryLocation.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.ST.Interface
{
    public class PositionInitService : IPositionInit
    {
        /// <summary>The locations and quantities of the voucher line of the ID (a List of MultiLocationDetailDTO), in their order.</summary>
        public object FindByDetailID(string detailid)
        {
            long id;
            var list = new List<Ufida.T.ST.DTO.MultiLocationDetailDTO>();
            if (!long.TryParse(detailid, out id))
            {
                return list;
            }
            foreach (DataRow row in Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select d.id, d.idinvlocation, l.code, l.name, d.quantity, d.quantity2 from ST_MultiLocationDetail d"
                + " left join AA_InventoryLocation l on l.id = d.idinvlocation where d.iddetail = @id order by d.id",
                new Dictionary<string, object> { { "@id", id } }).DataTable.Rows)
            {
                list.Add(new Ufida.T.ST.DTO.MultiLocationDetailDTO
                {
                    ID = row["id"],
                    InvLocation = new Ufida.T.AA.DTO.InvLocationDTO { ID = Convert.ToString(row["idinvlocation"]), Code = row["code"] as string, Name = row["name"] as string },
                    Quantity = row["quantity"] as decimal?,
                    Quantity2 = row["quantity2"] as decimal?
                });
            }
            return list;
        }
    }
}
