/*
 * Builds a future gross profit voucher from a sale order. Each order line not marked DELETED
 * becomes a voucher detail with inventory, quantity, discount amount, cost and rounded profit, and
 * the header Account is the sum of those profits. The id overload loads the order through
 * SaleOrderBP and delegates to the DTO overload. Header fields come from the caller's voucher DTO
 * via ToBE, details are built in the loop, and the entity is turned back into a DTO. The price and
 * barcode lists on each detail's inventory are emptied before return. Every order line is costed,
 * with no refund flag or warehouse test.
 */
using System;
using Ufida.T.SA.BE.FutureGrossProfitVoucher;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.FutureGrossProfitVoucher;
using Ufida.T.EAP.Aop;
using Ufida.T.AA.Interface;
using Ufida.T.AA.DTO;
using Ufida.T.SA.BP;

namespace Ufida.T.SA
{
    public class HandleSaleOrderFutureGrossProfitVoucher : IHandleFutureGrossProfitVoucher
    {
        /// <summary>
        /// Loads the order by id and returns the voucher the DTO overload builds.
        /// </summary>
        public FutureGrossProfitVoucherDTO Execute(object sourceVoucherId, FutureGrossProfitVoucherDTO futureGrossProfitVoucherDTO)
        {
            var sourceVoucher = new SaleOrderBP().FindById(sourceVoucherId);
            return Execute(sourceVoucher, futureGrossProfitVoucherDTO);
        }

        public FutureGrossProfitVoucherDTO Execute(Ufida.T.EAP.Domains.DTO dto, FutureGrossProfitVoucherDTO futureGrossProfitVoucherDTO)
        {
            // A dto that is not a SaleOrderDTO becomes null, and reading Code below then throws.
            var sourceVoucher = dto as SaleOrderDTO;

            var inventoryService = ServiceFactory.getService() as IInventoryService;
            var unitService = ServiceFactory.getService() as IUnitService;

            var futureGrossProfitVoucher = new FutureGrossProfitVoucher();
            futureGrossProfitVoucherDTO.FutureGrossProfitVoucherDetailDTOs.Clear();   //转换前先清空以免将原VoucherDTO文件对DetailDTO的占用一并转过来，这也是出现Several entities添加至上下文的原因
            // The caller's detail list was emptied first, so only header fields reach the entity.
            futureGrossProfitVoucher.ToBE(futureGrossProfitVoucherDTO);

            // The header total starts at zero, and the loop adds each line's rounded profit to it.
            futureGrossProfitVoucher.Account = 0;
            futureGrossProfitVoucher.SourceVoucherCode = sourceVoucher.Code;

            foreach (var saleOrderDetailDTO in sourceVoucher.SaleOrderDetails)
            {
                if (saleOrderDetailDTO.Status.ToString() != "DELETED")
                {
                    var futureGrossProfitVoucherDetail = new FutureGrossProfitVoucherDetail();
                    // These lookups skip authorization checks and overwrite Inventory and the
                    // units on the order line itself, so the caller's order DTO changes.
                    saleOrderDetailDTO.Inventory = inventoryService.FindByIdNoAuth(saleOrderDetailDTO.Idinventory);
                    if (saleOrderDetailDTO.Idunit != null)
                    {
                        saleOrderDetailDTO.Unit = unitService.FindByIdNoAuth(saleOrderDetailDTO.Idunit);
                    }
                    if (saleOrderDetailDTO.Idunit2 != null)
                    {
                        saleOrderDetailDTO.Unit2 = unitService.FindByIdNoAuth(saleOrderDetailDTO.Idunit2);
                    }
                    futureGrossProfitVoucherDetail.Inventory = saleOrderDetailDTO.Inventory;
                    // Unit has to be set here; when Idunit is null it is the value the line
                    // already had. Single or main units use Quantity and any other unit uses
                    // Quantity2, e.g. Quantity 1 with Quantity2 12 gives 12.
                    if (saleOrderDetailDTO.Unit.IsSingleUnit)
                    {
                        futureGrossProfitVoucherDetail.Quantity = saleOrderDetailDTO.Quantity;
                    }
                    else if (saleOrderDetailDTO.Unit.IsMainUnit)
                    {
                        futureGrossProfitVoucherDetail.Quantity = saleOrderDetailDTO.Quantity;
                    }
                    else
                    {
                        futureGrossProfitVoucherDetail.Quantity = saleOrderDetailDTO.Quantity2;

                    }
                    futureGrossProfitVoucherDetail.DiscountAccount = saleOrderDetailDTO.DiscountAmount;
                    // Only the first line finds the cost mode null, so ConsultCost becomes the
                    // default for the whole voucher.
                    if (futureGrossProfitVoucher.CostMode == null)
                    {
                        futureGrossProfitVoucher.CostMode = MaterialGetPriceType.ConsultCost;
                    }

                    // Every non-deleted line is costed. Modes are compared by Id text, and a mode
                    // other than ConsultCost or LastCost leaves CostAccount as the new detail had
                    // it.
                    if (futureGrossProfitVoucher.CostMode.Id.ToString() == MaterialGetPriceType.ConsultCost.Id.ToString())
                    {
                        futureGrossProfitVoucherDetail.CostAccount = saleOrderDetailDTO.Inventory.InvSCost * futureGrossProfitVoucherDetail.Quantity;
                    }
                    else if (futureGrossProfitVoucher.CostMode.Id.ToString() == MaterialGetPriceType.LastCost.Id.ToString())
                    {
                        // E.g. LatestCost 2.5 and Quantity 12 gives a cost of 30.
                        futureGrossProfitVoucherDetail.CostAccount = saleOrderDetailDTO.Inventory.LatestCost * futureGrossProfitVoucherDetail.Quantity;
                    }

                    // A null discount or cost makes the profit null; discount 45 minus cost 30
                    // gives 15.
                    futureGrossProfitVoucherDetail.Account = futureGrossProfitVoucherDetail.DiscountAccount - futureGrossProfitVoucherDetail.CostAccount;
                    if (futureGrossProfitVoucherDetail.Account != null)
                    {
                        // Rounds to two decimals with halves going away from zero: 15.005 becomes
                        // 15.01.
                        futureGrossProfitVoucherDetail.Account = Math.Round(futureGrossProfitVoucherDetail.Account.Value, 2, MidpointRounding.AwayFromZero);
                    }
                    futureGrossProfitVoucher.FutureGrossProfitVoucherDetails.Add(futureGrossProfitVoucherDetail);
                    // Adding after the detail is stored changes nothing, and a null line profit
                    // adds zero.
                    futureGrossProfitVoucher.Account = futureGrossProfitVoucher.Account + (futureGrossProfitVoucherDetail.Account ?? 0);

                }
            }
            // ToDTO yields the returned voucher with its details and header total.
            var futureGrossProfitVoucherTemp = futureGrossProfitVoucher.ToDTO();

            // Empties the price, price trace, unit price and barcode lists on each returned
            // detail's inventory that has them.
            foreach (var futureGrossProfitVoucherDetailTemp in futureGrossProfitVoucherTemp.FutureGrossProfitVoucherDetailDTOs)
            {
                if (futureGrossProfitVoucherDetailTemp.Inventory != null)
                {
                    if (futureGrossProfitVoucherDetailTemp.Inventory.InventoryPriceDTOs != null)
                    {
                        futureGrossProfitVoucherDetailTemp.Inventory.InventoryPriceDTOs.Clear();
                    }
                    if (futureGrossProfitVoucherDetailTemp.Inventory.InventoryPriceTraceDTOs != null)
                    {
                        futureGrossProfitVoucherDetailTemp.Inventory.InventoryPriceTraceDTOs.Clear();
                    }
                    if (futureGrossProfitVoucherDetailTemp.Inventory.InvUnitPriceDTOs != null)
                    {
                        futureGrossProfitVoucherDetailTemp.Inventory.InvUnitPriceDTOs.Clear();
                    }
                    if (futureGrossProfitVoucherDetailTemp.Inventory.InvBarCodeDTOs != null)
                    {
                        futureGrossProfitVoucherDetailTemp.Inventory.InvBarCodeDTOs.Clear();
                    }
                }
            }

            return futureGrossProfitVoucherTemp;
        }
    }
}
