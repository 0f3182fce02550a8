/*
 * Replaces a sale delivery's settlement rows with the rows carried by `dy` and sets each row's
 * persistence status. Every incoming row first gets missing foreign-key ids filled from its
 * referenced objects and is marked New. When the dynamic field "operation" is "1", the rows
 * already stored for `dto.ID` are loaded with `GetSaleDeliverySybDTO`. `Contains` pairs them with
 * incoming rows by ID. Matched incoming rows become Modified, and stored rows with no match are
 * appended as Delete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;

namespace Ufida.T.SA.BP
{
	public class MutiSettleProcessor
	{
		/// <summary>
		/// `dto` receives the rows and `dy` supplies them. After the assignment both DTOs hold the
		/// same list object, so rows appended later show up in `dy.SaleDeliverySettlements` too.
		/// </summary>
		public void Execute(SaleDeliveryDTO dto, SaleDeliveryDTO dy)
		{
			// Only the exact string "1" takes the merge path. Any other value falls through to the
			// plain replace at the bottom.
			if (dy.GetDynamicFieldValue("operation").ToString() == "1")
			{
				dto.SaleDeliverySettlements = dy.SaleDeliverySettlements;
				// The stored rows are read after the incoming list is attached, but before any
				// status is changed.
				IList saleDeliverySybDTO = GetSaleDeliverySybDTO(dto.ID);
				foreach (SaleDeliverySettlementDTO saleDeliverySettlement in dto.SaleDeliverySettlements)
				{
					// An id that is already set is kept. The id is copied from the referenced
					// object only when the id is null and the object is present.
					if (saleDeliverySettlement.IdsettleStyle == null && saleDeliverySettlement.SettleStyle != null)
					{
						saleDeliverySettlement.IdsettleStyle = saleDeliverySettlement.SettleStyle.ID;
					}
					if (saleDeliverySettlement.IdbankAccount == null && saleDeliverySettlement.BankAccount != null)
					{
						saleDeliverySettlement.IdbankAccount = saleDeliverySettlement.BankAccount.ID;
					}
					if (saleDeliverySettlement.Idproject == null && saleDeliverySettlement.Project != null)
					{
						saleDeliverySettlement.Idproject = saleDeliverySettlement.Project.ID;
					}
					// Every incoming row starts as New. The loop below upgrades only those matched
					// to a stored row, so rows that exist only in the incoming list stay New.
					saleDeliverySettlement.Status = DTOStatus.New;
				}
				{
					foreach (SaleDeliverySettlementDTO item in saleDeliverySybDTO)
					{
						SaleDeliverySettlementDTO saleDeliverySettlementDTO = Contains(dy.SaleDeliverySettlements, item);
						if (saleDeliverySettlementDTO == null)
						{
							item.Status = DTOStatus.Delete;
							// Appending keeps the stored row in the saved set so that it is
							// deleted, not silently dropped.
							dto.SaleDeliverySettlements.Add(item);
							continue;
						}
						saleDeliverySettlementDTO.Status = DTOStatus.Modified;
						// The matched incoming row takes the stored row's `Ts` value in place of
						// its own.
						saleDeliverySettlementDTO.Ts = item.Ts;
					}
					return;
				}
			}
			// No stored rows are read on this path, so nothing is marked Delete or Modified.
			dto.SaleDeliverySettlements = dy.SaleDeliverySettlements;
			foreach (SaleDeliverySettlementDTO saleDeliverySettlement2 in dto.SaleDeliverySettlements)
			{
				if (saleDeliverySettlement2.IdsettleStyle == null && saleDeliverySettlement2.SettleStyle != null)
				{
					saleDeliverySettlement2.IdsettleStyle = saleDeliverySettlement2.SettleStyle.ID;
				}
				if (saleDeliverySettlement2.IdbankAccount == null && saleDeliverySettlement2.BankAccount != null)
				{
					saleDeliverySettlement2.IdbankAccount = saleDeliverySettlement2.BankAccount.ID;
				}
				if (saleDeliverySettlement2.Idproject == null && saleDeliverySettlement2.Project != null)
				{
					saleDeliverySettlement2.Idproject = saleDeliverySettlement2.Project.ID;
				}
				saleDeliverySettlement2.Status = DTOStatus.New;
			}
		}

		/// <summary>
		/// Returns the first row in the list whose non-null ID has the same string form as
		/// `ssd.ID`, and null for a null or empty list. Comparing with `ToString` lets an int 12
		/// match a string "12".
		/// </summary>
		private SaleDeliverySettlementDTO Contains(IList<SaleDeliverySettlementDTO> saleDeliverySybDTO, SaleDeliverySettlementDTO ssd)
		{
			if (saleDeliverySybDTO == null)
			{
				return null;
			}
			if (saleDeliverySybDTO.Count == 0)
			{
				return null;
			}
			foreach (SaleDeliverySettlementDTO item in saleDeliverySybDTO)
			{
				if (item.ID != null && item.ID.ToString() == ssd.ID.ToString())
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Single quotes in the id are doubled so the id stays inside the quoted OQL literal. A
		/// null id concatenates as empty, giving `idSaleDeliveryDTO = ''`.
		/// </summary>
		private IList GetSaleDeliverySybDTO(object id)
		{
			OqlCommand data = new OqlCommand
			{
				WhereOql = "idSaleDeliveryDTO = '" + (id == null ? null : id.ToString().Replace("'", "''")) + "'"
			};
			return new NewDTOPersister().Search(new SaleDeliverySettlementDTO(), data);
		}
	}
}
