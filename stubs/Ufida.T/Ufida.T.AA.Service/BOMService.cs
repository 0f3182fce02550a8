// Stand-in for the platform's BOM archive service (IBOMService), which no part holds: the BOMs are AA_BOM's rows (named
// BOMDTO in a condition, as their callers write it) with their child lines (AA_BOMChild); a condition is the callers'
// own, run as given. A BOM copied whole is saved there under new IDs. Row rights: none set up, all allowed (as the row
// right service answers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Data;

namespace Ufida.T.AA.Service
{
    public class BOMService : IBOMService
    {
        private const string Columns = "BOMDTO.id as \"ID\", BOMDTO.code as \"Code\", BOMDTO.name as \"Name\", BOMDTO.version as \"Version\", BOMDTO.idinventory as \"Idinventory\"";

        public string GetRowAuth()
        {
            return " 1=1";
        }

        /// <summary>The further condition on the child BOMs offered: none.</summary>
        public string GetRowAuth2()
        {
            return string.Empty;
        }

        /// <summary>The BOMs of the condition (ID, Code, Name, Version, Idinventory).</summary>
        public UFTable FindTable(string p0)
        {
            return DBSessionFactory.getDBSession().findTable("select " + Columns + " from AA_BOM BOMDTO where " + p0 + " order by BOMDTO.id");
        }

        public UFTable FindTable(string p0, string filter)
        {
            return FindTable(filter);
        }

        /// <summary>The BOMs of the condition, as one list in a list (as its callers read it).</summary>
        public List<dynamic> FindList(string p0)
        {
            return new List<dynamic> { new ArrayList(Find(p0)) };
        }

        public List<dynamic> FindList(string p0, string p1)
        {
            return Find(p1).Cast<dynamic>().ToList();
        }

        public dynamic FindByIdNoAuth(string bOMId)
        {
            return FindById(bOMId);
        }

        /// <summary>The BOM of the ID with its inventory and its child lines, or null.</summary>
        public dynamic FindById(string originalBOMID)
        {
            long id;
            if (!long.TryParse(originalBOMID, out id))
            {
                return null;
            }
            BOMDTO bom = Find("BOMDTO.id = " + id).FirstOrDefault();
            if (bom == null)
            {
                return null;
            }
            bom.Inventory = ServiceFactory<IInventoryService>().FindById(bom.Idinventory);
            bom.BOMChildDTOs = new List<BOMChildDTO>();
            foreach (DataRow row in Children(id).Rows)
            {
                bom.BOMChildDTOs.Add(new BOMChildDTO
                {
                    ID = row["id"].ToString(),
                    Idbom = originalBOMID,
                    Idinventory = row["idinventory"] == DBNull.Value ? null : row["idinventory"].ToString(),
                    IdchildBOM = row["idchildbom"] == DBNull.Value ? null : row["idchildbom"].ToString(),
                    RequiredQuantity = row["requiredquantity"] as decimal?,
                });
            }
            return bom;
        }

        private static T ServiceFactory<T>()
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<T>();
        }

        private static DataTable Children(long idbom)
        {
            return DBSessionFactory.getDBSession().findTable("select id, idinventory, idchildbom, requiredquantity from AA_BOMChild where idbom = @id order by id",
                new Dictionary<string, object> { { "@id", idbom } }).DataTable;
        }

        /// <summary>How many levels the BOM expands to: one, plus the deepest of its children's BOMs (the child's own, else
        /// its inventory's default BOM).</summary>
        public int GetBomDepthWithoutPhantom(object bomDTO, bool p1)
        {
            var bom = bomDTO as BOMDTO;
            long id;
            return bom != null && long.TryParse(Convert.ToString(bom.ID), out id) ? Depth(id, new HashSet<long>()) : 0;
        }

        private int Depth(long idbom, HashSet<long> seen)
        {
            if (!seen.Add(idbom))
            {
                return 0;
            }
            int deepest = 0;
            foreach (DataRow row in Children(idbom).Rows)
            {
                object child = row["idchildbom"] != DBNull.Value ? row["idchildbom"] : row["idinventory"] == DBNull.Value ? null
                    : DBSessionFactory.getDBSession().findTable("select id from AA_BOM where idinventory = @inv and isdefaultbom = 1 order by id",
                        new Dictionary<string, object> { { "@inv", row["idinventory"] } })["id"];
                if (child != null)
                {
                    deepest = Math.Max(deepest, Depth(Convert.ToInt64(child), seen));
                }
            }
            return 1 + deepest;
        }

        /// <summary>Saves the copied BOM and its child lines under new IDs (a child BOM that the copy leaves empty, none).</summary>
        public void CreateForTotalCopy(object tempBomDTO)
        {
            var bom = (BOMDTO)tempBomDTO;
            var session = DBSessionFactory.getDBSession();
            bom.ID = session.findTable(
                "insert into AA_BOM(id, idinventory, code, name, version, isdefaultbom, voucherstate, disabled, idmanufactureplant, maker) "
                + "select coalesce(max(id), 0) + 1, @inv::bigint, @code::varchar, @name::varchar, @version::varchar, @default, @state::varchar, @disabled, @plant::bigint, @maker::varchar from AA_BOM returning id",
                new Dictionary<string, object>
                {
                    { "@inv", Long(bom.Idinventory) }, { "@code", bom.Code }, { "@name", Convert.ToString(bom.Name) }, { "@version", bom.Version },
                    { "@default", bom.IsDefaultBom ? 1 : 0 }, { "@state", bom.VoucherState == null ? null : bom.VoucherState.Id },
                    { "@disabled", bom.Disabled ? 1 : 0 }, { "@plant", Long(bom.Idmanufactureplant) }, { "@maker", bom.Maker },
                })["id"].ToString();
            foreach (BOMChildDTO child in bom.BOMChildDTOs ?? new List<BOMChildDTO>())
            {
                child.Idbom = bom.ID.ToString();
                session.findTable("insert into AA_BOMChild(id, idbom, idinventory, idchildbom) select coalesce(max(id), 0) + 1, @bom::bigint, @inv::bigint, @child::bigint from AA_BOMChild returning id",
                    new Dictionary<string, object> { { "@bom", Long(bom.ID) }, { "@inv", Long(child.Idinventory) }, { "@child", Long(child.IdchildBOM) } });
            }
        }

        private static object Long(object value)
        {
            long number;
            return long.TryParse(Convert.ToString(value), out number) ? (object)number : null;
        }

        /// <summary>Deletes the BOMs of the ids (given as a list of quoted ids) and their child lines.</summary>
        public void DeleteBOMByID(string whereCause)
        {
            var ids = (whereCause ?? string.Empty).Split(',').Select(id => Long(id.Trim().Trim('\''))).Where(id => id != null).Cast<long>().ToArray();
            var parameters = new Dictionary<string, object> { { "@ids", ids } };
            DBSessionFactory.getDBSession().findTable("delete from AA_BOMChild where idbom = any(@ids) returning id", parameters);
            DBSessionFactory.getDBSession().findTable("delete from AA_BOM where id = any(@ids) returning id", parameters);
        }

        private static List<BOMDTO> Find(string condition)
        {
            var boms = new List<BOMDTO>();
            foreach (DataRow row in DBSessionFactory.getDBSession().findTable("select " + Columns + ", BOMDTO.isdefaultbom, BOMDTO.disabled, BOMDTO.idmanufactureplant, BOMDTO.voucherstate, BOMDTO.maker from AA_BOM BOMDTO where " + condition + " order by BOMDTO.id").DataTable.Rows)
            {
                boms.Add(new BOMDTO
                {
                    ID = row["ID"].ToString(),
                    Code = row["Code"] as string,
                    Name = row["Name"] as string,
                    Version = row["Version"] as string,
                    Idinventory = row["Idinventory"] == DBNull.Value ? null : row["Idinventory"].ToString(),
                    IsDefaultBom = row["isdefaultbom"] != DBNull.Value && Convert.ToInt32(row["isdefaultbom"]) == 1,
                    Disabled = row["disabled"] != DBNull.Value && Convert.ToInt32(row["disabled"]) == 1,
                    Idmanufactureplant = row["idmanufactureplant"] == DBNull.Value ? null : row["idmanufactureplant"].ToString(),
                    VoucherState = row["voucherstate"] == DBNull.Value ? null : new Ufida.T.EAP.Domains.EnumItem { Id = (string)row["voucherstate"] },
                    Maker = row["maker"] as string,
                });
            }
            return boms;
        }
    }
}
