// Stand-in for the platform's warehouse archive service (IWarehouseService): the warehouses are AA_Warehouse's rows
// (named WarehouseDTO in a condition, which is the caller's own, run as given).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;

namespace Ufida.T.AA.Service
{
    public class WarehouseService : IWarehouseService
    {
        /// <summary>The warehouse of the ID, or null.</summary>
        public dynamic FindById(string p0)
        {
            long id;
            return long.TryParse(p0, out id) ? (WarehouseDTO)FindList(null, "WarehouseDTO.id = " + id).Cast<WarehouseDTO>().FirstOrDefault() : null;
        }

        public dynamic FindById(object idWarehouse)
        {
            return FindById(Convert.ToString(idWarehouse));
        }

        /// <summary>The warehouses of the condition (every column is read; the selection doesn't narrow them).</summary>
        public IList FindList(string p0, string p1)
        {
            var list = new List<WarehouseDTO>();
            foreach (DataRow row in Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select id, code, name, hasposition from AA_Warehouse WarehouseDTO where " + p1 + " order by code, id").DataTable.Rows)
            {
                list.Add(new WarehouseDTO { ID = row["id"].ToString(), Code = row["code"] as string, Name = row["name"] as string, HasPosition = row["hasposition"] != DBNull.Value && Convert.ToInt32(row["hasposition"]) == 1 });
            }
            return list;
        }
    }
}
