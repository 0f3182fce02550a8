// Stand-in for the platform's inventory service (IInventoryService): keeps the inventories it is given in memory, by
// their ID, and else reads them from the inventory archive (AA_Inventory). The free items in use are the free item
// enumerations marked so (eap_Enum), the e-commerce goods are DST_Product's rows.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.AA.DTO;

namespace Ufida.T.AA.Interface
{
    public class InventoryService : IInventoryService
    {
        private static int lastId = (int)(DateTime.UtcNow.Ticks / 10000000 % 100000) * 1000;

        private readonly Dictionary<int, InventoryDTO> inventories = new Dictionary<int, InventoryDTO>();

        /// <summary>Keeps the inventory, with a new ID where it has none.</summary>
        public void Create(InventoryDTO inventory)
        {
            if (inventory.ID == null)
            {
                inventory.ID = System.Threading.Interlocked.Increment(ref lastId);
            }
            lock (inventories)
            {
                inventories[Convert.ToInt32(inventory.ID)] = inventory;
            }
        }

        /// <summary>The kept inventory of the ID, else the archive's (ID, code, name, specification, latest cost, main unit,
        /// its units and their rates from AA_InventoryUnitPrice), or null.</summary>
        public InventoryDTO FindByIdNoAuth(int idinventory)
        {
            lock (inventories)
            {
                InventoryDTO inventory;
                if (inventories.TryGetValue(idinventory, out inventory))
                {
                    return inventory;
                }
            }
            var rows = Sql("select id, code, name, specification, latestcost, idunit from AA_Inventory where id = @id", "@id", (long)idinventory).Rows;
            if (rows.Count == 0)
            {
                return null;
            }
            var units = new List<InvUnitPriceDTO>();
            foreach (System.Data.DataRow unit in Sql("select idunit, rateofexchange from AA_InventoryUnitPrice where idinventory = @id order by id", "@id", (long)idinventory).Rows)
            {
                units.Add(new InvUnitPriceDTO { Idunit = unit["idunit"], Unit = ServiceFactoryUnit(unit["idunit"]), RateOfExchange = unit["rateofexchange"] as decimal? });
            }
            return new InventoryDTO { ID = rows[0]["id"].ToString(), Code = rows[0]["code"] as string, Name = rows[0]["name"] as string, Specification = rows[0]["specification"] as string,
                LatestCost = rows[0]["latestcost"] as decimal?, Idunit = rows[0]["idunit"] as long?, InvUnitPriceDTOs = units };
        }

        private static UnitDTO ServiceFactoryUnit(object idunit)
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<IUnitService>().FindById(idunit);
        }

        private static System.Data.DataTable Sql(string sql, string name, object value)
        {
            return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(sql, new Dictionary<string, object> { { name, value } }).DataTable;
        }

        /// <summary>The kept inventory of the ID, or null.</summary>
        public dynamic FindById(object inventoryId)
        {
            int id;
            return int.TryParse(Convert.ToString(inventoryId), out id) ? FindByIdNoAuth(id) : null;
        }

        /// <summary>The free items in use (freeitem0..9): those whose enumeration is marked in use, in their order.</summary>
        public List<string> GetFreeItemUsedCollectionList()
        {
            var used = new List<string>();
            foreach (System.Data.DataRow row in Sql("select substring(name from 5) as item from eap_Enum where name like @p and customuse = 1 order by name", "@p", "enumfreeitem%").Rows)
            {
                used.Add((string)row["item"]);
            }
            return used;
        }

        /// <summary>The values of the free item's enumeration that the inventory may take: all of the enumeration's items.</summary>
        public List<FreeItemsAvailableDTO> GetFreeEnumAvail(string idEnum, string idInventory)
        {
            var enums = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>();
            return new List<Ufida.T.EAP.Domains.EnumItem>(enums.getEnumValues(idEnum)).FindAll(i => !Chosen(idEnum, idInventory).Contains(Convert.ToString(i.Id))).ConvertAll(i => new FreeItemsAvailableDTO { Name = i.Name, IdEnumitem = i.Id });
        }

        /// <summary>The values of the free item's enumeration that SetFreeItemsAvailable chose for the inventory.</summary>
        public List<FreeItemsAvailableDTO> GetFreeEnumGotten(string idEnum, string idInventory)
        {
            var enums = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>();
            return new List<Ufida.T.EAP.Domains.EnumItem>(enums.getEnumValues(idEnum)).FindAll(i => Chosen(idEnum, idInventory).Contains(Convert.ToString(i.Id))).ConvertAll(i => new FreeItemsAvailableDTO { Name = i.Name, IdEnumitem = i.Id });
        }

        /// <summary>The chosen values of an enumeration for an inventory (or for every inventory, where none is named), by their IDs.</summary>
        private readonly Dictionary<string, HashSet<string>> chosenFreeItems = new Dictionary<string, HashSet<string>>();

        private HashSet<string> Chosen(string idEnum, string idInventory)
        {
            lock (chosenFreeItems)
            {
                HashSet<string> chosen;
                return chosenFreeItems.TryGetValue(idEnum + "|" + idInventory, out chosen) ? new HashSet<string>(chosen) : new HashSet<string>();
            }
        }

        /// <summary>Whether an e-commerce good (DST_Product) is the inventory.</summary>
        public bool IsUsedByDst(string idinventory, object p1)
        {
            long id;
            return long.TryParse(idinventory, out id) && Sql("select 1 from DST_Product where idinventory = @id", "@id", id).Rows.Count > 0;
        }

        /// <summary>The values of the free item (freeitem0..9) that the inventory's e-commerce goods take.</summary>
        public List<string> GetUsedFreeItemInDstByInventoryID(string idinventory, string enumItemSelected)
        {
            long id;
            if (!System.Text.RegularExpressions.Regex.IsMatch(enumItemSelected ?? string.Empty, "^freeitem[0-9]$") || !long.TryParse(idinventory, out id))
            {
                throw new ArgumentException("No free item " + enumItemSelected + " of the inventory " + idinventory + ".");
            }
            var values = new List<string>();
            foreach (System.Data.DataRow row in Sql("select distinct " + enumItemSelected + " as v from DST_Product where idinventory = @id and " + enumItemSelected + " is not null order by 1", "@id", id).Rows)
            {
                values.Add((string)row["v"]);
            }
            return values;
        }

        /// <summary>Keeps the chosen values ('id','id',...) of the enumeration for the inventory; the others are left available.</summary>
        public void SetFreeItemsAvailable(string selectFreeItemValue, string unSelectFreeItemValue, string idEnum, string idInventory)
        {
            var chosen = new HashSet<string>();
            foreach (string id in (selectFreeItemValue ?? string.Empty).Split(','))
            {
                if (id.Trim().Trim('\'').Length > 0)
                {
                    chosen.Add(id.Trim().Trim('\''));
                }
            }
            lock (chosenFreeItems)
            {
                chosenFreeItems[idEnum + "|" + idInventory] = chosen;
            }
        }

        /// <summary>The inventory's latest BOM version (the greatest of its BOMs' versions, by the BOM service), or empty.</summary>
        public string getFinalOldVersion(string invId)
        {
            var boms = Ufida.T.EAP.Aop.ServiceFactory.getService<IBOMService>().FindList("Version", "BOMDTO.idinventory = '" + invId + "'");
            string latest = string.Empty;
            foreach (BOMDTO bom in boms)
            {
                if (string.CompareOrdinal(bom.Version ?? string.Empty, latest) > 0)
                {
                    latest = bom.Version;
                }
            }
            return latest;
        }

        /// <summary>The BOM copy's head for the inventory: the inventory by name and by code (each a reference to it), and
        /// its specification.</summary>
        public TotalCopyBOMDTO FindTotalUpdateParaById(object p0)
        {
            InventoryDTO inventory = FindById(p0);
            var dto = new TotalCopyBOMDTO { ID = p0 };
            if (inventory != null)
            {
                dto.SetFieldValue("Inventory", new Ufida.T.EAP.Domains.DTO { ID = inventory.ID, Name = inventory.Name });
                dto.SetFieldValue("Inventory_Code", new Ufida.T.EAP.Domains.DTO { ID = inventory.ID, Name = inventory.Code });
                dto.SetFieldValue("Inventory_Specification", inventory.Specification);
            }
            return dto;
        }

        /// <summary>True when an inventory free item is in use, as the free item settings (SM/FreeItem) keep it.</summary>
        public bool IsStartUseFreeItems()
        {
            System.Data.DataTable items = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IVoucherDesignService>().GetFreeItemInfoListTable(10).DataTable;
            return items.Rows.Cast<System.Data.DataRow>().Any(row => (bool)row["beUsed"]);
        }

        /// <summary>The units of the inventory that the condition names (idInventory = '...'), from AA_InventoryUnitPrice and
        /// AA_Unit, in the columns the callers read (Unit_ID, Unit_Name, Unit_IsMainUnit, RateOfExchange, IdInventory): the
        /// main unit first, or the highest rate first where the condition orders by rateOfExchange.</summary>
        public Ufida.T.EAP.Data.UFTable FindInvUnitInfo(string selections, string conditions)
        {
            var inventory = System.Text.RegularExpressions.Regex.Match(conditions ?? "", @"idInventory\s*=\s*'\s*(\d+)\s*'", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!inventory.Success)
            {
                throw new ArgumentException("The condition names no inventory: " + conditions);
            }
            string order = System.Text.RegularExpressions.Regex.IsMatch(conditions, @"order\s+by\s+rateOfExchange", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
                ? "p.rateOfExchange desc" : "u.isMainUnit desc";
            return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select u.id as \"Unit_ID\", u.name as \"Unit_Name\", u.isMainUnit as \"Unit_IsMainUnit\", p.rateOfExchange as \"RateOfExchange\", " +
                "p.idinventory as \"IdInventory\" from AA_InventoryUnitPrice p join AA_Unit u on u.id = p.idunit where p.idinventory = @id order by " + order + ", u.id",
                new Dictionary<string, object> { { "@id", long.Parse(inventory.Groups[1].Value) } });
        }

        public Ufida.T.EAP.Data.UFTable FindTable(string p0, string p1) { throw new NotImplementedException(); }

        public void GennerateFreeItemGroupAfterImport(System.Collections.IList dtos) { throw new NotImplementedException(); }

        /// <summary>The values of the free item chosen for the inventory: they are chosen on BaseInfo/FreeitemsEnum, which isn't
        /// built, so none is chosen.</summary>
        public List<FreeItemsAvailableDTO> GetFreeItemEnumSelected(string p0, string invid)
        {
            return GetFreeEnumGotten(p0, invid);
        }

        /// <summary>The inventory of the ID as FindById gives it.</summary>
        public InventoryDTO FindByIdWithoutRevise(object inventoryID) { return FindById(inventoryID); }

        public dynamic FindByIdNoAuth(System.Data.DataTable idinventory) { throw new NotImplementedException(); }

        public List<dynamic> FindUnitPriceDTOs(string p0) { throw new NotImplementedException(); }

        public System.Collections.ArrayList FindList(string p0, string p1) { throw new NotImplementedException(); }
    }
}
