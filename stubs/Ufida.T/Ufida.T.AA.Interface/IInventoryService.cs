// Stand-in for Ufida.T.AA.Interface.IInventoryService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IInventoryService
    {
        dynamic FindById(object inventoryId);

        System.Collections.Generic.List<string> GetFreeItemUsedCollectionList();

        System.Collections.Generic.List<Ufida.T.AA.DTO.FreeItemsAvailableDTO> GetFreeEnumAvail(string idEnum, string idInventory);

        System.Collections.Generic.List<Ufida.T.AA.DTO.FreeItemsAvailableDTO> GetFreeEnumGotten(string idEnum, string idInventory);

        bool IsUsedByDst(string idinventory, object p1);

        System.Collections.Generic.List<string> GetUsedFreeItemInDstByInventoryID(string idinventory, string enumItemSelected);

        void SetFreeItemsAvailable(string selectFreeItemValue, string unSelectFreeItemValue, string idEnum, string idInventory);

        string getFinalOldVersion(string invId);

        Ufida.T.AA.DTO.TotalCopyBOMDTO FindTotalUpdateParaById(object p0);

        bool IsStartUseFreeItems();

        Ufida.T.EAP.Data.UFTable FindInvUnitInfo(string selections, string conditions);

        Ufida.T.EAP.Data.UFTable FindTable(string p0, string p1);

        void GennerateFreeItemGroupAfterImport(System.Collections.IList dtos);

        System.Collections.Generic.List<Ufida.T.AA.DTO.FreeItemsAvailableDTO> GetFreeItemEnumSelected(string p0, string invid);

        Ufida.T.AA.DTO.InventoryDTO FindByIdWithoutRevise(object inventoryID);

        dynamic FindByIdNoAuth(System.Data.DataTable idinventory);

        System.Collections.Generic.List<dynamic> FindUnitPriceDTOs(string p0);

        Ufida.T.AA.DTO.InventoryDTO FindByIdNoAuth(int idinventory);

        System.Collections.ArrayList FindList(string p0, string p1);
    }
}
