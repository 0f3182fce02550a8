/*
 * Turns the single settle amount on `dy` (`OrigSettleAmount`), together with the settle style and
 * bank account of `dy`'s first settlement row, into settlement rows on `dto`. Without operation
 * "1": a nonzero or null amount replaces `dto`'s rows with one new row, defaulting blank ids to
 * "1"; zero clears the totals and marks the existing rows Delete. With operation "1", the stored
 * rows are appended first, and then one of four outcomes applies. A zero or null amount deletes
 * every row. An unchanged amount with unchanged or blank style and account rewrites the first row
 * when the row sum differs. If the sum already matches, the ARAP project option decides between no
 * change and a replacement. Any other change deletes every row and adds one new row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.BP
{
	public class SettlementProcessor
	{
		public void ConvertSettlementDTOs(SaleDeliveryDTO dto, SaleDeliveryDTO dy)
		{
			// All four ids start empty. `settleStyleId` and `bankAccountId` stay "" when `dy` has
			// no rows or its first row lacks the reference, and later checks treat "" as not
			// given.
			string storedSettleStyleId = "";
			string storedBankAccountId = "";
			string settleStyleId = "";
			string bankAccountId = "";
			if (dy.SaleDeliverySettlements != null && dy.SaleDeliverySettlements.Count > 0)
			{
				// Only `dy`'s first row is consulted; any further rows do not affect the result.
				if (dy.SaleDeliverySettlements[0].SettleStyle != null && dy.SaleDeliverySettlements[0].SettleStyle.ID != null)
				{
					settleStyleId = dy.SaleDeliverySettlements[0].SettleStyle.ID.ToString();
				}
				if (dy.SaleDeliverySettlements[0].BankAccount != null && dy.SaleDeliverySettlements[0].BankAccount.ID != null)
				{
					bankAccountId = dy.SaleDeliverySettlements[0].BankAccount.ID.ToString();
				}
			}
			if (dy.GetDynamicFieldValue("operation").ToString() == "1")
			{
				// On edit the stored rows are appended to dto and the first one's ids are
				// upper-cased so they compare case-insensitively with settleStyleId and bankAccountId.
				IList saleDeliverySybDTO = GetSaleDeliverySybDTO(dto.ID);
				if (saleDeliverySybDTO.Count > 0)
				{
					foreach (SaleDeliverySettlementDTO item in saleDeliverySybDTO)
					{
						dto.SaleDeliverySettlements.Add(item);
					}
					// Index 0 is the first row `dto` already held if it had any, otherwise the
					// first stored row.
					if (dto.SaleDeliverySettlements[0].IdsettleStyle != null)
					{
						storedSettleStyleId = dto.SaleDeliverySettlements[0].IdsettleStyle.ToString().ToUpper();
					}
					if (dto.SaleDeliverySettlements[0].IdbankAccount != null)
					{
						storedBankAccountId = dto.SaleDeliverySettlements[0].IdbankAccount.ToString().ToUpper();
					}
				}
				// A null amount is handled like zero on this path, unlike the path at the bottom.
				if (!dy.OrigSettleAmount.HasValue || dy.OrigSettleAmount == 0m)
				{
					dto.OrigSettleAmount = 0m;
					dto.SettleAmount = 0m;
					{
						// Both the rows `dto` held and the stored rows appended above are marked
						// Delete.
						foreach (SaleDeliverySettlementDTO saleDeliverySettlement in dto.SaleDeliverySettlements)
						{
							saleDeliverySettlement.Status = DTOStatus.Delete;
						}
						return;
					}
				}
				// ToUpper on both sides makes the comparison case-insensitive, so a stored "ab12"
				// and an incoming "Ab12" compare as equal. Blank incoming ids count as a match.
				if (dto.OrigSettleAmount == dy.OrigSettleAmount && (settleStyleId == null || bankAccountId == null || settleStyleId == string.Empty || bankAccountId == string.Empty || (storedSettleStyleId == settleStyleId.ToUpper() && storedBankAccountId == bankAccountId.ToUpper())))
				{
					// Null row amounts count as 0. For example, rows of 60 and 30 against an
					// amount of 100 give 90, which is not 100, so the rows are rewritten.
					if (dto.SaleDeliverySettlements.Sum((SaleDeliverySettlementDTO subscription) => subscription.OrigAmount ?? 0m) != dy.OrigSettleAmount)
					{
						foreach (SaleDeliverySettlementDTO saleDeliverySettlement in dto.SaleDeliverySettlements)
						{
							saleDeliverySettlement.Status = DTOStatus.Delete;
						}
						// Every row is deleted except the first, which is revived as Modified to
						// carry the whole amount.
						dto.SaleDeliverySettlements[0].Status = DTOStatus.Modified;
						// The default bank account "1" is used only when `IsAuthById("1")` returns
						// true. Otherwise an exception stops the conversion.
						if (dto.SaleDeliverySettlements[0].IdbankAccount == null || dto.SaleDeliverySettlements[0].IdbankAccount == string.Empty)
						{
							IBankAccountService bankAccountService = ServiceFactory.getService() as IBankAccountService;
							if (bankAccountService.IsAuthById("1"))
							{
								dto.SaleDeliverySettlements[0].IdbankAccount = "1";
							}
							else
							{
								throw new Exception("请输入账号");
							}
						}
						if (dto.SaleDeliverySettlements[0].IdsettleStyle == null || dto.SaleDeliverySettlements[0].IdsettleStyle == string.Empty)
						{
							dto.SaleDeliverySettlements[0].IdsettleStyle = "1";
						}
						dto.SaleDeliverySettlements[0].IdsaleDeliveryDTO = dto.ID;
						// `Amount` mirrors `OrigAmount` both on the row and on the `dto` totals.
						dto.SaleDeliverySettlements[0].OrigAmount = dy.OrigSettleAmount;
						dto.SaleDeliverySettlements[0].Amount = dto.SaleDeliverySettlements[0].OrigAmount;
						dto.OrigSettleAmount = dy.OrigSettleAmount;
						dto.SettleAmount = dto.OrigSettleAmount;
						return;
					}
					// The row sum already equals the amount here. With the ARAP project option
					// off, nothing changes; with it on, the rows are replaced by one row built
					// from the incoming ids.
					if (!SCMOption.GetBoolAccValue("ARAP", "ARAPProjectManagement"))
					{
						return;
					}
					{
						foreach (SaleDeliverySettlementDTO saleDeliverySettlement in dto.SaleDeliverySettlements)
						{
							saleDeliverySettlement.Status = DTOStatus.Delete;
						}
						SaleDeliverySettlementDTO saleDeliverySettlementDTO = new SaleDeliverySettlementDTO();
						saleDeliverySettlementDTO.IdsaleDeliveryDTO = dto.ID;
						// On this path blank incoming ids are stored as "" and are not defaulted
						// to "1".
						saleDeliverySettlementDTO.IdbankAccount = bankAccountId;
						saleDeliverySettlementDTO.IdsettleStyle = settleStyleId;
						saleDeliverySettlementDTO.OrigAmount = dy.OrigSettleAmount;
						saleDeliverySettlementDTO.Amount = dy.OrigSettleAmount;
						saleDeliverySettlementDTO.Status = DTOStatus.New;
						dto.SaleDeliverySettlements.Add(saleDeliverySettlementDTO);
						dto.OrigSettleAmount = dy.OrigSettleAmount;
						dto.SettleAmount = dto.OrigSettleAmount;
						return;
					}
				}
				{
					// This is reached when the amount changed, or when a non-blank style or
					// account differs from the stored one.
					foreach (SaleDeliverySettlementDTO saleDeliverySettlement in dto.SaleDeliverySettlements)
					{
						saleDeliverySettlement.Status = DTOStatus.Delete;
					}
					SaleDeliverySettlementDTO saleDeliverySettlementDTO = new SaleDeliverySettlementDTO();
					saleDeliverySettlementDTO.IdsaleDeliveryDTO = dto.ID;
					saleDeliverySettlementDTO.IdbankAccount = bankAccountId;
					saleDeliverySettlementDTO.IdsettleStyle = settleStyleId;
					saleDeliverySettlementDTO.OrigAmount = dy.OrigSettleAmount;
					saleDeliverySettlementDTO.Amount = dy.OrigSettleAmount;
					saleDeliverySettlementDTO.Status = DTOStatus.New;
					dto.SaleDeliverySettlements.Add(saleDeliverySettlementDTO);
					dto.OrigSettleAmount = dy.OrigSettleAmount;
					dto.SettleAmount = dto.OrigSettleAmount;
					return;
				}
			}
			// A null amount enters this branch and yields a row with a null `OrigAmount`. Only an
			// amount equal to 0 goes to the else branch. This branch leaves `dto.OrigSettleAmount`
			// and `dto.SettleAmount` as they were.
			if (!dy.OrigSettleAmount.HasValue || !(dy.OrigSettleAmount == 0m))
			{
				List<SaleDeliverySettlementDTO> list = new List<SaleDeliverySettlementDTO>();
				SaleDeliverySettlementDTO saleDeliverySettlementDTO = new SaleDeliverySettlementDTO();
				if (bankAccountId != null && bankAccountId != string.Empty)
				{
					saleDeliverySettlementDTO.IdbankAccount = bankAccountId;
				}
				else
				{
					IBankAccountService bankAccountService = ServiceFactory.getService() as IBankAccountService;
					if (bankAccountService.IsAuthById("1"))
					{
						saleDeliverySettlementDTO.IdbankAccount = "1";
					}
					else
					{
						throw new Exception("请输入账号");
					}
				}
				if (settleStyleId != null && settleStyleId != string.Empty)
				{
					saleDeliverySettlementDTO.IdsettleStyle = settleStyleId;
				}
				else
				{
					saleDeliverySettlementDTO.IdsettleStyle = "1";
				}
				saleDeliverySettlementDTO.Status = DTOStatus.New;
				saleDeliverySettlementDTO.IdsaleDeliveryDTO = dto.ID;
				saleDeliverySettlementDTO.OrigAmount = dy.OrigSettleAmount;
				saleDeliverySettlementDTO.Amount = dy.OrigSettleAmount;
				list.Add(saleDeliverySettlementDTO);
				// The new one-row list replaces `dto`'s rows outright. The previous rows are
				// dropped from the list, not marked Delete.
				dto.SaleDeliverySettlements = list;
			}
			else
			{
				dto.OrigSettleAmount = 0m;
				dto.SettleAmount = 0m;
				foreach (SaleDeliverySettlementDTO saleDeliverySettlement in dto.SaleDeliverySettlements)
				{
					saleDeliverySettlement.Status = DTOStatus.Delete;
				}
			}
		}

		/// <summary>
		/// Single quotes in the id are doubled inside the OQL literal, and a null id produces
		/// `idSaleDeliveryDTO = ''`.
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
