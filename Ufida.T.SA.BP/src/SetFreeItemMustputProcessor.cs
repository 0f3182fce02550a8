/*
 * For each sale delivery row not marked deleted, copies its inventory's free-item flags for
 * indexes 0 to 9 into must-input flags.
 */
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Domains;
using Ufida.T.PU.DTO;
using Ufida.T.SA.DTO;

namespace Ufida.T.SA.BP
{
    public class SetFreeItemMustputProcessor
    {
        public void Execute(SaleDeliveryDTO sd)
        {
            foreach (SaleDeliveryDetailDTO item in sd.SaleDeliveryDetails)
            {
                if (item.Status == EAP.Domains.DTOStatus.Delete)
                {
                    continue;
                }
                InventoryDTO inventory = item.Inventory;
                if (inventory != null)
                {
                    // When userfreeitem i is "1", mustinputfreeitem i is set to "1". Flags are
                    // never cleared, and the change is made on the inventory object itself.
                    for (int i = 0; i < 10; i++)
                    {
                        if (inventory.GetDynamicFieldValue("userfreeitem" + i).ToString() == "1")
                        {
                            inventory.SetDynamicFieldValue("mustinputfreeitem" + i, "1");
                        }
                    }
                }

            }
        }
    }
}
