/*
 * Replaces a sale order's subscription rows with those carried by `dy`, renumbering them and
 * setting persistence status. Each incoming row gets missing foreign-key ids filled from its
 * referenced objects, a four-digit `Code` from its position, `Amount` set to `OrigAmount`, and
 * status New. When the dynamic field "operation" is "1", the rows `dto` held before the swap serve
 * as the stored set. `Contains` matches them by ID. Matched incoming rows become Modified, and
 * unmatched old rows are appended as Delete. `OrigEarnestMoney` is copied on both paths.
 */
using System.Collections;
using System.Collections.Generic;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;

namespace Ufida.T.SA.BP
{
	public class MutiSubScriptionProcessor
	{
		public void Execute(SaleOrderDTO dto, SaleOrderDTO dy)
		{
			if (dy.GetDynamicFieldValue("operation").ToString() == "1")
			{
				// The old list is captured before it is overwritten, because it is the only source
				// of stored rows here; no query is made.
				IList<SaleOrderSubscriptionDTO> subscriptions = dto.Subscriptions;
				dto.Subscriptions = dy.Subscriptions;
				int lineNumber = 0;
				// `dy.Subscriptions` and `dto.Subscriptions` are now the same list object.
				foreach (SaleOrderSubscriptionDTO subscription in dy.Subscriptions)
				{
					if (subscription.IdsettleStyle == null && subscription.SettleStyle != null)
					{
						subscription.IdsettleStyle = subscription.SettleStyle.ID;
					}
					if (subscription.IdbankAccount == null && subscription.BankAccount != null)
					{
						subscription.IdbankAccount = subscription.BankAccount.ID;
					}
					if (subscription.Idproject == null && subscription.Project != null)
					{
						subscription.Idproject = subscription.Project.ID;
					}
					// Numbering is zero-based and padded to at least four digits: the first row
					// gets "0000" and the eleventh gets "0010".
					subscription.Code = lineNumber.ToString("0000").ToString();
					// Any `Amount` the row arrived with is replaced by `OrigAmount`.
					subscription.Amount = subscription.OrigAmount;
					lineNumber++;
					subscription.Status = DTOStatus.New;
				}
				{
					// Old rows appended here join the list after numbering ran, so they keep their
					// own `Code`.
					foreach (SaleOrderSubscriptionDTO item in subscriptions)
					{
						SaleOrderSubscriptionDTO saleOrderSubscriptionDTO = Contains(dy.Subscriptions, item);
						if (saleOrderSubscriptionDTO == null)
						{
							item.Status = DTOStatus.Delete;
							dto.Subscriptions.Add(item);
							continue;
						}
						saleOrderSubscriptionDTO.Status = DTOStatus.Modified;
						saleOrderSubscriptionDTO.Ts = item.Ts;
						// Besides `Ts`, the stored `BillNo` also overrides the incoming row's
						// value.
						saleOrderSubscriptionDTO.BillNo = item.BillNo;
					}
				}
			}
			else
			{
				// Nothing is marked Delete or Modified on this path.
				dto.Subscriptions = dy.Subscriptions;
				int lineNumber = 0;
				foreach (SaleOrderSubscriptionDTO subscription in dto.Subscriptions)
				{
					if (subscription.IdsettleStyle == null && subscription.SettleStyle != null)
					{
						subscription.IdsettleStyle = subscription.SettleStyle.ID;
					}
					if (subscription.IdbankAccount == null && subscription.BankAccount != null)
					{
						subscription.IdbankAccount = subscription.BankAccount.ID;
					}
					if (subscription.Idproject == null && subscription.Project != null)
					{
						subscription.Idproject = subscription.Project.ID;
					}
					subscription.Code = lineNumber.ToString("0000").ToString();
					subscription.Amount = subscription.OrigAmount;
					lineNumber++;
					subscription.Status = DTOStatus.New;
				}
			}
			dto.OrigEarnestMoney = dy.OrigEarnestMoney;
		}

		/// <summary>
		/// Unlike the settlement version, an `ssd` with a null ID returns null. Such an old row is
		/// therefore always appended as Delete.
		/// </summary>
		private SaleOrderSubscriptionDTO Contains(IList<SaleOrderSubscriptionDTO> saleDeliverySybDTO, SaleOrderSubscriptionDTO ssd)
		{
			if (saleDeliverySybDTO == null)
			{
				return null;
			}
			if (saleDeliverySybDTO.Count == 0)
			{
				return null;
			}
			if (ssd.ID == null)
			{
				return null;
			}
			foreach (SaleOrderSubscriptionDTO item in saleDeliverySybDTO)
			{
				if (item.ID != null && item.ID.ToString() == ssd.ID.ToString())
				{
					return item;
				}
			}
			return null;
		}
	}
}
