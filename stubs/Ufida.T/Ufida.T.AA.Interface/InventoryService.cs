// Stand-in for the platform's inventory service (IInventoryService): keeps the inventories it is given in memory, by
// their ID; the other members are not reached by a job here.
using System;
using System.Collections.Generic;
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

        /// <summary>The kept inventory of the ID, or null.</summary>
        public InventoryDTO FindByIdNoAuth(int idinventory)
        {
            lock (inventories)
            {
                InventoryDTO inventory;
                return inventories.TryGetValue(idinventory, out inventory) ? inventory : null;
            }
        }

        public dynamic FindById(object inventoryId) { throw new NotImplementedException(); }

        public List<string> GetFreeItemUsedCollectionList() { throw new NotImplementedException(); }

        public List<FreeItemsAvailableDTO> GetFreeEnumAvail(string idEnum, string idInventory) { throw new NotImplementedException(); }

        public List<FreeItemsAvailableDTO> GetFreeEnumGotten(string idEnum, string idInventory) { throw new NotImplementedException(); }

        public bool IsUsedByDst(string idinventory, object p1) { throw new NotImplementedException(); }

        public List<string> GetUsedFreeItemInDstByInventoryID(string idinventory, string enumItemSelected) { throw new NotImplementedException(); }

        public void SetFreeItemsAvailable(string selectFreeItemValue, string unSelectFreeItemValue, string idEnum, string idInventory) { throw new NotImplementedException(); }

        public string getFinalOldVersion(string invId) { throw new NotImplementedException(); }

        public TotalCopyBOMDTO FindTotalUpdateParaById(object p0) { throw new NotImplementedException(); }

        public bool IsStartUseFreeItems() { throw new NotImplementedException(); }

        public Ufida.T.EAP.Data.UFTable FindInvUnitInfo(string selections, string conditions) { throw new NotImplementedException(); }

        public Ufida.T.EAP.Data.UFTable FindTable(string p0, string p1) { throw new NotImplementedException(); }

        public void GennerateFreeItemGroupAfterImport(System.Collections.IList dtos) { throw new NotImplementedException(); }

        public List<FreeItemsAvailableDTO> GetFreeItemEnumSelected(string p0, string invid) { throw new NotImplementedException(); }

        public InventoryDTO FindByIdWithoutRevise(object inventoryID) { throw new NotImplementedException(); }

        public dynamic FindByIdNoAuth(System.Data.DataTable idinventory) { throw new NotImplementedException(); }

        public List<dynamic> FindUnitPriceDTOs(string p0) { throw new NotImplementedException(); }

        public System.Collections.ArrayList FindList(string p0, string p1) { throw new NotImplementedException(); }
    }
}
