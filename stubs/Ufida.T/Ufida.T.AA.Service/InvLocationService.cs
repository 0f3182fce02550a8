// Stand-in for the platform's location archive service (IInvLocationService): the warehouses' locations are
// AA_InventoryLocation's rows (named InvLocationDTO in a condition, which is the caller's own, run as given), a tree under
// each warehouse. Copy copies a warehouse's or a location's tree of locations under another warehouse or location.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Data;

namespace Ufida.T.AA.Service
{
    public class InvLocationService : IInvLocationService
    {
        private const string Select = "select InvLocationDTO.id, InvLocationDTO.code, InvLocationDTO.name, InvLocationDTO.idwarehouse, InvLocationDTO.idparent, InvLocationDTO.inid, InvLocationDTO.disabled from AA_InventoryLocation InvLocationDTO where ";

        /// <summary>The location of the ID, or null.</summary>
        public InvLocationDTO FindById(string p0)
        {
            long id;
            return long.TryParse(p0, out id) ? FindList("InvLocationDTO.id = " + id).Cast<InvLocationDTO>().FirstOrDefault() : null;
        }

        public List<dynamic> FindList(string where)
        {
            return FindTable(where).DataTable.Rows.Cast<DataRow>().Select(row => (dynamic)new InvLocationDTO
            {
                ID = row["id"].ToString(),
                Code = row["code"] as string,
                Name = row["name"] as string,
                Disabled = row["disabled"] != DBNull.Value && Convert.ToInt32(row["disabled"]) == 1,
            }).ToList();
        }

        /// <summary>The locations of the condition: id, code, name, idwarehouse, idparent, inid, disabled.</summary>
        public UFTable FindTable(string strWhere)
        {
            return DBSessionFactory.getDBSession().findTable(Select + strWhere + " order by InvLocationDTO.code, InvLocationDTO.id");
        }

        public dynamic FindTable(string p0, string p1)
        {
            return FindTable(p1);
        }

        /// <summary>Copies the locations of the source (a warehouse's whole tree, or a location's children with theirs) under
        /// the target (a warehouse, at its top, or a location); a location whose code the target's warehouse already holds
        /// isn't copied, nor is what lies under it. The ones not copied, each as "id,code", joined by ';' (empty: all).</summary>
        public string Copy(object p0, object p1, object p2, object p3)
        {
            var sourceWarehouse = p0 as WarehouseDTO;
            var source = p1 as InvLocationDTO;
            var targetWarehouse = p2 as WarehouseDTO;
            var target = p3 as InvLocationDTO;
            if ((sourceWarehouse == null) == (source == null) || (targetWarehouse == null) == (target == null))
            {
                throw new ArgumentException("A copy takes one source (a warehouse or a location) and one target.");
            }
            DataRow targetRow = target == null ? null : Row(target.ID);
            object warehouse = targetRow != null ? targetRow["idwarehouse"] : Convert.ToInt64(targetWarehouse.ID);
            var failed = new List<string>();
            foreach (DataRow row in source != null ? Under(Convert.ToInt64(source.ID)) : Roots(Convert.ToInt64(sourceWarehouse.ID)))
            {
                CopyTree(row, warehouse, targetRow, failed);
            }
            return string.Join(";", failed);
        }

        private void CopyTree(DataRow row, object warehouse, DataRow parent, List<string> failed)
        {
            var session = DBSessionFactory.getDBSession();
            var taken = session.findTable("select id from AA_InventoryLocation where idwarehouse = @w and code = @code",
                new Dictionary<string, object> { { "@w", warehouse }, { "@code", row["code"] } });
            if (taken.Count > 0)
            {
                failed.Add(row["id"] + "," + row["code"]);
                return;
            }
            DataRow copy = session.findTable(
                "insert into AA_InventoryLocation(id, code, name, idwarehouse, idparent, disabled) select coalesce(max(id), 0) + 1, @code::varchar, @name::varchar, @w::bigint, @parent::bigint, @disabled::int from AA_InventoryLocation returning id",
                new Dictionary<string, object> { { "@code", row["code"] }, { "@name", row["name"] }, { "@w", warehouse }, { "@parent", parent == null ? null : parent["id"] }, { "@disabled", row["disabled"] } }).DataTable.Rows[0];
            string inid = (parent == null ? string.Empty : parent["inid"] + ",") + "'" + copy["id"] + "'";
            copy = session.findTable("update AA_InventoryLocation set inid = @inid where id = @id returning id, inid",
                new Dictionary<string, object> { { "@inid", inid }, { "@id", copy["id"] } }).DataTable.Rows[0];
            foreach (DataRow child in Under(Convert.ToInt64(row["id"])))
            {
                CopyTree(child, warehouse, copy, failed);
            }
        }

        private DataRow Row(string id)
        {
            long number;
            return long.TryParse(id, out number) ? FindTable("InvLocationDTO.id = " + number).DataTable.Rows.Cast<DataRow>().FirstOrDefault() : null;
        }

        private IEnumerable<DataRow> Under(long idparent)
        {
            return FindTable("InvLocationDTO.idparent = " + idparent).DataTable.Rows.Cast<DataRow>();
        }

        private IEnumerable<DataRow> Roots(long idwarehouse)
        {
            return FindTable("InvLocationDTO.idwarehouse = " + idwarehouse + " and InvLocationDTO.idparent is null").DataTable.Rows.Cast<DataRow>();
        }
    }
}
