// Stand-in for the platform's unit service (IUnitService): the units are read from, and created in, the unit archive
// (AA_Unit: code, name, group, change type, main-unit flag, rate to the group's main unit); the other members are not
// reached by anything run here.
using System;
using System.Collections.Generic;
using Ufida.T.AA.DTO;

namespace Ufida.T.AA.Interface
{
    public class UnitService : IUnitService
    {
        /// <summary>Keeps the unit in the archive, with a new ID where it has none: the next that the vouchers' unit fields
        /// (int) can hold, whatever larger IDs the archive was given.</summary>
        public void Create(UnitDTO unit)
        {
            var values = new Dictionary<string, object>
            {
                { "@id", unit.ID == null ? null : (object)Convert.ToInt64(unit.ID) }, { "@code", unit.Code }, { "@name", unit.Name },
                { "@idunitgroup", unit.IdunitGroup == null ? null : (object)Convert.ToInt64(unit.IdunitGroup) },
                { "@changeType1", unit.ChangeType1 == null ? null : (object)Convert.ToInt32(unit.ChangeType1.Id) },
                { "@isMainUnit", unit.IsMainUnit ? 1 : 0 }, { "@isSingleUnit", unit.IsSingleUnit ? 1 : 0 }, { "@changeRate", unit.ChangeRate },
            };
            unit.ID = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "insert into AA_Unit (id, code, name, idunitgroup, changeType1, isMainUnit, isSingleUnit, changeRate) " +
                "values (coalesce(@id, (select coalesce(max(id), 0) + 1 from AA_Unit where id < 2147483647)), @code, @name, @idunitgroup, @changeType1, @isMainUnit, @isSingleUnit, @changeRate) returning id",
                values).DataTable.Rows[0]["id"];
        }

        /// <summary>The archive's unit of the ID, its change type the enumeration item of the ID it holds; null where none
        /// (or the ID isn't a number).</summary>
        public dynamic FindByIdNoAuth(object idunit)
        {
            long id;
            if (!long.TryParse(Convert.ToString(idunit), out id))
            {
                return null;
            }
            var rows = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select id, code, name, idunitgroup, changeType1, isMainUnit, isSingleUnit, changeRate from AA_Unit where id = @id",
                new Dictionary<string, object> { { "@id", id } }).DataTable.Rows;
            if (rows.Count == 0)
            {
                return null;
            }
            var row = rows[0];
            Func<string, object> value = column => row[column] == DBNull.Value ? null : row[column];
            return new UnitDTO
            {
                ID = row["id"], Code = (string)value("code"), Name = (string)value("name"), IdunitGroup = value("idunitgroup"),
                ChangeType1 = value("changeType1") == null ? null : Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>().getEnumItem(value("changeType1")),
                IsMainUnit = Convert.ToInt32(value("isMainUnit") ?? 0) == 1, IsSingleUnit = Convert.ToInt32(value("isSingleUnit") ?? 0) == 1,
                ChangeRate = (decimal?)value("changeRate"),
            };
        }

        /// <summary>The archive's unit of the ID, or null (no rights are kept on units).</summary>
        public UnitDTO FindById(object idUnit) { return FindByIdNoAuth(idUnit); }

        public List<dynamic> FindList(string p0, object p1) { throw new NotImplementedException(); }

        /// <summary>The archive's units that the condition (SQL over AA_Unit, as the callers give it) takes, by ID.</summary>
        public System.Collections.IList FindList(string p0)
        {
            var units = new List<UnitDTO>();
            foreach (System.Data.DataRow row in Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select id from AA_Unit where " + (string.IsNullOrEmpty(p0) ? "1=1" : p0) + " order by id", new Dictionary<string, object>()).DataTable.Rows)
            {
                units.Add(FindByIdNoAuth(row["id"]));
            }
            return units;
        }

        public List<dynamic> FindListWithLevel(string p0, object p1, int p2)
        {
            throw new NotImplementedException();
        }
    }
}
