/*
 * Builds a future gross profit voucher from a sale invoice. Every invoice line not marked DELETED
 * becomes a voucher detail with its inventory, quantity, discount amount, cost and rounded profit,
 * and the header Account sums those profits. The id overload loads the invoice through
 * SaleInvoiceBP and passes it to the DTO overload. Header fields come from the caller's voucher
 * DTO via ToBE, and the entity is filled line by line and converted back with ToDTO. The inventory
 * price, price trace, unit price and barcode lists on the result are then emptied. Unlike the
 * delivery handler, this one looks at no warehouse.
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
    public class HandleSaleInvoiceFutureGrossProfitVoucher : IHandleFutureGrossProfitVoucher
    {
        /// <summary>
        /// Loads the invoice by id and returns what the DTO overload builds from it.
        /// </summary>
        public FutureGrossProfitVoucherDTO Execute(object sourceVoucherId, FutureGrossProfitVoucherDTO futureGrossProfitVoucherDTO)
        {
            var sourceVoucher = new SaleInvoiceBP().FindById(sourceVoucherId);
            return Execute(sourceVoucher, futureGrossProfitVoucherDTO);
        }

        public FutureGrossProfitVoucherDTO Execute(Ufida.T.EAP.Domains.DTO dto, FutureGrossProfitVoucherDTO futureGrossProfitVoucherDTO)
        {
            // Any dto other than a SaleInvoiceDTO becomes null here, and reading Code below then
            // throws.
            var sourceVoucher = dto as SaleInvoiceDTO;

            var inventoryService = ServiceFactory.getService() as IInventoryService;
            var unitService = ServiceFactory.getService() as IUnitService;

            var futureGrossProfitVoucher = new FutureGrossProfitVoucher();
            futureGrossProfitVoucherDTO.FutureGrossProfitVoucherDetailDTOs.Clear();   //转换前先清空以免将原VoucherDTO文件对DetailDTO的占用一并转过来，这也是出现Several entities添加至上下文的原因
            // The detail list was cleared above, so the entity receives header fields only and
            // gets its details from the loop.
            futureGrossProfitVoucher.ToBE(futureGrossProfitVoucherDTO);

            // Starts the header profit at zero before the loop adds each line's rounded profit.
            futureGrossProfitVoucher.Account = 0;
            futureGrossProfitVoucher.SourceVoucherCode = sourceVoucher.Code;

            foreach (var saleInvoiceDetailDTO in sourceVoucher.SaleInvoiceDetails)
            {
                if (saleInvoiceDetailDTO.Status.ToString() != "DELETED")
                {
                    var futureGrossProfitVoucherDetail = new FutureGrossProfitVoucherDetail();
                    // Inventory and units are fetched without authorization checks and stored on
                    // the invoice detail itself, which changes the caller's DTO.
                    saleInvoiceDetailDTO.Inventory = inventoryService.FindByIdNoAuth(saleInvoiceDetailDTO.Idinventory);
                    if (saleInvoiceDetailDTO.Idunit != null)
                    {
                        saleInvoiceDetailDTO.Unit = unitService.FindByIdNoAuth(saleInvoiceDetailDTO.Idunit);
                    }
                    if (saleInvoiceDetailDTO.Idunit2 != null)
                    {
                        saleInvoiceDetailDTO.Unit2 = unitService.FindByIdNoAuth(saleInvoiceDetailDTO.Idunit2);
                    }
                    futureGrossProfitVoucherDetail.Inventory = saleInvoiceDetailDTO.Inventory;
                    // Relies on Unit being set; with a null Idunit, Unit is whatever the detail
                    // already held. Single or main units take Quantity and others take Quantity2,
                    // e.g. Quantity 5 with Quantity2 60 on another kind of unit gives 60.
                    if (saleInvoiceDetailDTO.Unit.IsSingleUnit)
                    {
                        futureGrossProfitVoucherDetail.Quantity = saleInvoiceDetailDTO.Quantity;
                    }
                    else if (saleInvoiceDetailDTO.Unit.IsMainUnit)
                    {
                        futureGrossProfitVoucherDetail.Quantity = saleInvoiceDetailDTO.Quantity;
                    }
                    else
                    {
                        futureGrossProfitVoucherDetail.Quantity = saleInvoiceDetailDTO.Quantity2;

                    }
                    futureGrossProfitVoucherDetail.DiscountAccount = saleInvoiceDetailDTO.DiscountAmount;
                    // The cost mode is set only while it is still null, so the first line fixes
                    // ConsultCost as the default for all lines.
                    if (futureGrossProfitVoucher.CostMode == null)
                    {
                        futureGrossProfitVoucher.CostMode = MaterialGetPriceType.ConsultCost;
                    }

                    // Only lines with the Normal refund difference flag are costed and totalled;
                    // the others are kept with null cost and null profit.
                    if (saleInvoiceDetailDTO.RefundDifferenceFlag != null && saleInvoiceDetailDTO.RefundDifferenceFlag.Id == RefundDifferenceFlag.Normal.Id)
                    {
                        // Modes are compared by Id text; any other mode leaves CostAccount as the
                        // new detail had it.
                        if (futureGrossProfitVoucher.CostMode.Id.ToString() == MaterialGetPriceType.ConsultCost.Id.ToString())
                        {
                            // E.g. InvSCost 8 times Quantity 4 gives 32.
                            futureGrossProfitVoucherDetail.CostAccount = saleInvoiceDetailDTO.Inventory.InvSCost * futureGrossProfitVoucherDetail.Quantity;
                        }
                        else if (futureGrossProfitVoucher.CostMode.Id.ToString()  == MaterialGetPriceType.LastCost.Id.ToString())
                        {
                            futureGrossProfitVoucherDetail.CostAccount = saleInvoiceDetailDTO.Inventory.LatestCost * futureGrossProfitVoucherDetail.Quantity;
                        }

                        // Unlike the delivery handler there is no zero fallback: a null cost or
                        // discount makes the profit null, so that line adds nothing to the header
                        // total. Discount 40 minus cost 32 gives 8.
                        futureGrossProfitVoucherDetail.Account = futureGrossProfitVoucherDetail.DiscountAccount - futureGrossProfitVoucherDetail.CostAccount;
                        if (futureGrossProfitVoucherDetail.Account != null)
                        {
                            // Rounds to two decimals with halves going away from zero: 8.125
                            // becomes 8.13 and -8.125 becomes -8.13.
                            futureGrossProfitVoucherDetail.Account = Math.Round(futureGrossProfitVoucherDetail.Account.Value, 2, MidpointRounding.AwayFromZero);
                        }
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
            // The returned DTO is built from the entity, including the header total.
            var futureGrossProfitVoucherTemp = futureGrossProfitVoucher.ToDTO();

            // Empties the four price and barcode lists on each returned detail's inventory when
            // they are present; details with no inventory are skipped.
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
