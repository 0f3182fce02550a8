// Stand-in for Ufida.T.UIP.Util.GetAAData, which no part holds: the archives' records, as their services keep them
// (units) or as the database holds them (persons, partners).
using System;

namespace Ufida.T.UIP.Util
{
    public class GetAAData
    {
        /// <summary>The unit of the ID that the unit service keeps, or null.</summary>
        public static Ufida.T.AA.DTO.UnitDTO GetUnitDTO(string unitID)
        {
            object unit = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.IUnitService>().FindByIdNoAuth((object)unitID);
            return unit as Ufida.T.AA.DTO.UnitDTO;
        }

        /// <summary>The person (staff member) of the ID, from the person archive (AA_Person), or null.</summary>
        public static Ufida.T.AA.DTO.PersonDTO GetPersonDTO(string idPerson)
        {
            System.Data.DataRow row = Archive("select id, code, name, iddepartment, disabled from AA_Person where id = @id", idPerson);
            return row == null ? null : new Ufida.T.AA.DTO.PersonDTO
            {
                ID = row["id"],
                Code = Convert.ToString(row["code"]),
                Name = Convert.ToString(row["name"]),
                Iddepartment = row["iddepartment"] == DBNull.Value ? null : row["iddepartment"],
                Disabled = row["disabled"] != DBNull.Value && Convert.ToInt32(row["disabled"]) != 0,
            };
        }

        /// <summary>The partner of the ID, from the partner archive (AA_Partner), or null.</summary>
        public static Ufida.T.AA.DTO.PartnerDTO GetPartnerDTO(string idPartner)
        {
            System.Data.DataRow row = Archive("select id, code, name from AA_Partner where id = @id", idPartner);
            return row == null ? null : new Ufida.T.AA.DTO.PartnerDTO { ID = row["id"], Code = Convert.ToString(row["code"]), Name = Convert.ToString(row["name"]) };
        }

        /// <summary>The archive's row of the ID; none for an ID that isn't a number.</summary>
        private static System.Data.DataRow Archive(string sql, string id)
        {
            long value;
            if (!long.TryParse(id, out value))
            {
                return null;
            }
            var table = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(sql,
                new System.Collections.Generic.Dictionary<string, object> { { "@id", value } }).DataTable;
            return table.Rows.Count == 0 ? null : table.Rows[0];
        }

        public static Ufida.T.EAP.Domains.DTO GetDepartmentDTO(object idmanufactureplant)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.AA.DTO.PartnerDTO GetPartner(object idpartner)
        {
            throw new NotImplementedException();
        }

        /// <summary>The inventory of the ID, as the inventory service finds it, or null.</summary>
        public static dynamic GetInventoryDTO(object inventoryID)
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.IInventoryService>().FindById(inventoryID);
        }

        public static int GetBomDepthWithoutPhantom(object p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
