/*
 * Builds a future gross profit voucher from a sale delivery. Every delivery line not marked
 * DELETED becomes a voucher detail with its inventory, quantity, discount amount, cost and rounded
 * profit, and the header Account adds up those line profits. The id overload loads the delivery
 * through SaleDeliveryBP and passes it to the DTO overload, which does all the work. Header fields
 * come from the caller's voucher DTO through ToBE. The entity is then filled line by line and
 * turned back into a DTO with ToDTO, and the price, price trace, unit price and barcode lists on
 * each returned detail's inventory are emptied. Lines from an unaccounted warehouse keep a profit
 * but carry no cost.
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
    public class HandleSaleDeliveryFutureGrossProfitVoucher : IHandleFutureGrossProfitVoucher
    {
        /// <summary>
        /// Loads the delivery by id and returns whatever the DTO overload builds from it.
        /// </summary>
        public FutureGrossProfitVoucherDTO Execute(object sourceVoucherId, FutureGrossProfitVoucherDTO futureGrossProfitVoucherDTO)
        {
            var sourceVoucher = new SaleDeliveryBP().FindById(sourceVoucherId);
            return Execute(sourceVoucher, futureGrossProfitVoucherDTO);
        }

        public FutureGrossProfitVoucherDTO Execute(Ufida.T.EAP.Domains.DTO dto, FutureGrossProfitVoucherDTO futureGrossProfitVoucherDTO)
        {
            // A dto that is not a SaleDeliveryDTO becomes null here, and reading Code below then
            // throws.
            var sourceVoucher = dto as SaleDeliveryDTO;

            var inventoryService = ServiceFactory.getService() as IInventoryService;
            var unitService = ServiceFactory.getService() as IUnitService;

            var futureGrossProfitVoucher = new FutureGrossProfitVoucher();
            futureGrossProfitVoucherDTO.FutureGrossProfitVoucherDetailDTOs.Clear();   //转换前先清空以免将原VoucherDTO文件对DetailDTO的占用一并转过来，这也是出现Several entities添加至上下文的原因
            // ToBE copies the header fields from the caller's DTO. Its detail list was emptied
            // just above, so the entity starts with no details and gets only the ones built in the
            // loop.
            futureGrossProfitVoucher.ToBE(futureGrossProfitVoucherDTO);

            // The header profit starts at zero, and the loop adds each priced line's rounded
            // profit to it.
            futureGrossProfitVoucher.Account = 0;
            futureGrossProfitVoucher.SourceVoucherCode = sourceVoucher.Code;

            var warehouseService = ServiceFactory.getService() as IWarehouseService;
            // Each non-deleted line yields exactly one voucher detail, in source order, whether or
            // not it is priced.
            foreach (var saleDeliveryDetailDTO in sourceVoucher.SaleDeliveryDetails)
            {
                if (saleDeliveryDetailDTO.Status.ToString() != "DELETED")
                {
                    var futureGrossProfitVoucherDetail = new FutureGrossProfitVoucherDetail();
                    var IsUnAccountWh = false;
                    // A line is costed normally when it has no warehouse, when its warehouse is
                    // not found, or when that warehouse is not unaccounted.
                    if (saleDeliveryDetailDTO.Idwarehouse != null)
                    {
                        WarehouseDTO warehouse = warehouseService.FindById(saleDeliveryDetailDTO.Idwarehouse);
                        if (warehouse != null && warehouse.UnAccounted)
                        {
                            IsUnAccountWh = true;
                        }
                    }
                    // Inventory and units are fetched without authorization checks and written
                    // back onto the source detail, so the caller's delivery DTO is changed too.
                    saleDeliveryDetailDTO.Inventory = inventoryService.FindByIdNoAuth(saleDeliveryDetailDTO.Idinventory);
                    if (saleDeliveryDetailDTO.Idunit != null)
                    {
                        saleDeliveryDetailDTO.Unit = unitService.FindByIdNoAuth(saleDeliveryDetailDTO.Idunit);
                    }
                    if (saleDeliveryDetailDTO.Idunit2 != null)
                    {
                        saleDeliveryDetailDTO.Unit2 = unitService.FindByIdNoAuth(saleDeliveryDetailDTO.Idunit2);
                    }
                    futureGrossProfitVoucherDetail.Inventory = saleDeliveryDetailDTO.Inventory;
                    // Unit must be set by this point; when Idunit is null, Unit keeps whatever the
                    // source detail already held. Single and main units take Quantity and any
                    // other unit takes Quantity2, e.g. Quantity 2 and Quantity2 24 on a line whose
                    // unit is neither gives 24.
                    if (saleDeliveryDetailDTO.Unit.IsSingleUnit)
                    {
                        futureGrossProfitVoucherDetail.Quantity = saleDeliveryDetailDTO.Quantity;
                    }
                    else if (saleDeliveryDetailDTO.Unit.IsMainUnit)
                    {
                        futureGrossProfitVoucherDetail.Quantity = saleDeliveryDetailDTO.Quantity;
                    }
                    else
                    {
                        futureGrossProfitVoucherDetail.Quantity = saleDeliveryDetailDTO.Quantity2;

                    }
                    futureGrossProfitVoucherDetail.DiscountAccount = saleDeliveryDetailDTO.DiscountAmount;
                    // The cost mode is set only while it is still null, so the first line fixes
                    // ConsultCost as the default and later lines find it already set.
                    if (futureGrossProfitVoucher.CostMode == null)
                    {
                        futureGrossProfitVoucher.CostMode = MaterialGetPriceType.ConsultCost;
                    }
                    // Only lines flagged Normal are costed and counted in the header total; a
                    // missing or different flag stores the line with null cost and null profit.
                    if (saleDeliveryDetailDTO.RefundDifferenceFlag != null && saleDeliveryDetailDTO.RefundDifferenceFlag.Id == RefundDifferenceFlag.Normal.Id)
                    {
                        // Unaccounted stock gets no cost, so its profit below equals the discount
                        // amount.
                        if (IsUnAccountWh)
                        {
                            futureGrossProfitVoucherDetail.CostAccount = null;
                        }
                        else
                        {
                            // Modes are compared by Id text; a mode other than ConsultCost or
                            // LastCost leaves CostAccount as the new detail had it.
                            if (futureGrossProfitVoucher.CostMode.Id.ToString() == MaterialGetPriceType.ConsultCost.Id.ToString())
                            {
                                // E.g. InvSCost 10 and Quantity 3 gives a cost of 30.
                                futureGrossProfitVoucherDetail.CostAccount = saleDeliveryDetailDTO.Inventory.InvSCost * futureGrossProfitVoucherDetail.Quantity;
                            }
                            else if (futureGrossProfitVoucher.CostMode.Id.ToString() == MaterialGetPriceType.LastCost.Id.ToString())
                            {
                                futureGrossProfitVoucherDetail.CostAccount = saleDeliveryDetailDTO.Inventory.LatestCost * futureGrossProfitVoucherDetail.Quantity;
                            }
                        }

                        // A null cost counts as zero here, so discount 150 with cost 120.456 gives
                        // 29.544, and discount 150 with no cost gives 150; a null discount still
                        // gives null.
                        futureGrossProfitVoucherDetail.Account = futureGrossProfitVoucherDetail.DiscountAccount - (futureGrossProfitVoucherDetail.CostAccount ?? 0);
                        if (futureGrossProfitVoucherDetail.Account != null)
                        {
                            // Rounds to two places with halves going away from zero: 29.544
                            // becomes 29.54, 0.125 becomes 0.13 and -0.125 becomes -0.13.
                            futureGrossProfitVoucherDetail.Account = Math.Round(futureGrossProfitVoucherDetail.Account.Value,2,MidpointRounding.AwayFromZero);
                        }
                        // A null line profit adds nothing to the header total.
                        futureGrossProfitVoucher.Account = futureGrossProfitVoucher.Account + (futureGrossProfitVoucherDetail.Account ?? 0);
                    }
                    else
                    {
                        futureGrossProfitVoucherDetail.CostAccount = null;
                        futureGrossProfitVoucherDetail.Account = null;
                    }

                    futureGrossProfitVoucher.FutureGrossProfitVoucherDetails.Add(futureGrossProfitVoucherDetail);
                }
            }
            // Converts the finished entity, with its header total and details, into the DTO that
            // is returned.
            var futureGrossProfitVoucherTemp = futureGrossProfitVoucher.ToDTO();

            // Empties the price, price trace, unit price and barcode lists on each returned
            // detail's inventory when they are present; details without an inventory are left
            // alone.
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
