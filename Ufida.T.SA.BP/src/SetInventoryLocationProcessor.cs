/*
 * Gives each sale delivery detail at most one default inventory-location row, taken from the
 * inventory's default location. A detail is skipped when the "ST"/"IsControlInvLocationAvailable"
 * option is on. It is also skipped when the inventory has no default location id or is
 * serial-numbered, or when either warehouse id is null or the two differ. The remaining skip cases
 * are a warehouse without positions, an `InventoryLocation` text already present, or a disabled
 * location. The warehouse and location are fetched through services only when not already
 * attached, and are stored back on the detail and inventory.
 */
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.BP
{
	public class SetInventoryLocationProcessor
	{
		public void Execute(SaleDeliveryDTO dto)
		{
			foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
			{
				SetInventoryLocation(detail);
			}
		}

		/// <summary>
		/// The detail is changed in place. `Execute` ignores the returned reference.
		/// </summary>
		private SaleDeliveryDetailDTO SetInventoryLocation(SaleDeliveryDetailDTO detail)
		{
			InventoryDTO inventory = detail.Inventory;
			WarehouseDTO warehouseDTO = detail.Warehouse;
			InvLocationDTO invLocationDTO = null;
			// The option is read again for each detail.
			if (SCMOption.GetBoolAccValue("ST", "IsControlInvLocationAvailable"))
			{
				return detail;
			}
			if (inventory.IdinvLocation == null)
			{
				return detail;
			}
			if (inventory.IsSerialNumber)
			{
				return detail;
			}
			IWarehouseService warehouseService = ServiceFactory.getService() as IWarehouseService;
			if (inventory.Idwarehouse != null && detail.Idwarehouse != null)
			{
				if (detail.Idwarehouse != null && warehouseDTO == null)
				{
					// The fetched warehouse is kept on the detail, so the `HasPosition` check and
					// later callers use it without another lookup.
					detail.Warehouse = warehouseService.FindById(detail.Idwarehouse);
					warehouseDTO = detail.Warehouse;
				}
				// Ids are compared by string form. The empty-`InventoryLocation` test keeps a
				// detail from getting a second row, including one filled by an earlier call at the
				// end of this block.
				if (warehouseDTO != null && warehouseDTO.HasPosition && inventory.Idwarehouse.ToString().Equals(detail.Idwarehouse.ToString()) && string.IsNullOrEmpty(detail.InventoryLocation))
				{
					if (inventory.InvLocation == null)
					{
						IInvLocationService invLocationService = ServiceFactory.getService() as IInvLocationService;
						// The location is cached on the inventory object, not on the detail.
						inventory.InvLocation = invLocationService.FindById(inventory.IdinvLocation);
					}
					if (inventory.InvLocation.Disabled)
					{
						return detail;
					}
					invLocationDTO = inventory.InvLocation;
					InventoryLocationDTO inventoryLocationDTO = new InventoryLocationDTO();
					inventoryLocationDTO.Status = DTOStatus.New;
					// The new row takes over the detail's quantities and both units. The detail's
					// `ChangeRate` becomes `UnitExchangeRate`.
					inventoryLocationDTO.Quantity = detail.Quantity;
					inventoryLocationDTO.Quantity2 = detail.Quantity2;
					inventoryLocationDTO.Unit = detail.Unit;
					inventoryLocationDTO.Idunit = detail.Idunit;
					inventoryLocationDTO.Unit2 = detail.Unit2;
					inventoryLocationDTO.Idunit2 = detail.Idunit2;
					inventoryLocationDTO.UnitExchangeRate = detail.ChangeRate;
					inventoryLocationDTO.InvLocation = invLocationDTO;
					inventoryLocationDTO.IdinvLocation = invLocationDTO.ID;
					inventoryLocationDTO.IdsaleDeliveryDetailDTO = detail.ID;
					detail.InventoryLocations.Add(inventoryLocationDTO);
					// The detail's `ChangedProperty` list records "locationdetails".
					detail.ChangedProperty.Add("locationdetails");
					detail.InventoryLocation = invLocationDTO.Name;
				}
			}
			return detail;
		}
	}
}
