// Stand-in for Ufida.T.MP.DTO.MPComm, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class MPComm
    {
        /// <summary>Gives each inventory of the list its units and rates (InvUnitPriceDTOs), as the inventory service reads them
        /// (AA_InventoryUnitPrice).</summary>
        public static void FindInventoryUnitPriceList(IList<Ufida.T.EAP.Domains.DTO> dtoList)
        {
            foreach (Ufida.T.EAP.Domains.DTO inventory in dtoList)
            {
                Ufida.T.AA.DTO.InventoryDTO read = inventory == null ? null : Inventory(inventory.GetFieldValue("ID"));
                if (read != null)
                {
                    inventory.SetFieldValue("InvUnitPriceDTOs", read.InvUnitPriceDTOs);
                }
            }
        }

        /// <summary>Gives each line of the list its inventory (Idinventory) as the inventory service reads it, where its
        /// Inventory takes one.</summary>
        public static void SyncReferencePropertiesForInventory(IList<Ufida.T.EAP.Domains.DTO> dtoList)
        {
            foreach (Ufida.T.EAP.Domains.DTO line in dtoList)
            {
                System.Reflection.PropertyInfo property = line == null ? null : line.GetType().GetProperty("Inventory");
                Ufida.T.AA.DTO.InventoryDTO read = property == null ? null : Inventory(line.GetFieldValue("Idinventory"));
                if (read != null && property.PropertyType.IsInstanceOfType(read))
                {
                    property.SetValue(line, read, null);
                }
            }
        }

        private static Ufida.T.AA.DTO.InventoryDTO Inventory(object id)
        {
            return id == null ? null : Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.IInventoryService>().FindById(id) as Ufida.T.AA.DTO.InventoryDTO;
        }

        public static void SetBarCodeInfo(object dto, string p1)
        {
            // The vouchers' bar and QR codes are the platform's print feature, not rebuilt: a voucher keeps none here.
        }

        /// <summary>The user whose work tables and BOM relations a PRA run keys its rows by: the one who runs it.</summary>
        public static object getPRAUser()
        {
            return Ufida.T.EAP.DataStruct.Context.TPContext.Current.User.UserID;
        }

        public static void Log(string p0, object p1)
        {
            throw new NotImplementedException();
        }

        public static bool IsEnableAndHaveAuth(string p0, string p1, string p2)
        {
            throw new NotImplementedException();
        }

        public static void SyncReferencePropertiesCommon(IList<MRPSuggestionDTO> lstSuggest)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.EAP.Data.UFTable FindTable(MRPSuggestionDTO p0, string p1, string p2)
        {
            throw new NotImplementedException();
        }
    }
}
