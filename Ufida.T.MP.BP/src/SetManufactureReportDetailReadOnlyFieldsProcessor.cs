/*
 * Copies the read-only mapped fields of a manufacturing report detail line from a source DTO to a
 * target DTO, but only when the target is a new row. Project, inventory, routing, process and
 * customer objects are copied together with their ID fields, and an object whose ID is null is
 * dropped so its ID field ends up null as well. Manufacture order, sale order and source voucher
 * links and the process sub-unit values are then copied as they are. Rows in any other status are
 * left untouched.
 */
using System.Collections.Generic;

using Ufida.T.SCM.BusinessApplication.Processor;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Domains;
using Ufida.T.SCM.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 设置制造报工单表体只读映射字段值。
    /// </summary>
    public class SetManufactureReportDetailReadOnlyFieldsProcessor : BaseProcessor
    {
        public SetManufactureReportDetailReadOnlyFieldsProcessor(Dictionary<string, object> paramsDic) : base(paramsDic)
        { }

        public override void Execute()
        {
            RealExecute();
        }

        private void RealExecute()
        {
            // Both DTOs come from paramsDic under "source" and "target", and the caller must
            // supply both as ManufactureReportDetailDTO.
            ManufactureReportDetailDTO detailBill = paramsDic["source"] as ManufactureReportDetailDTO;//原始DTO
            ManufactureReportDetailDTO newDetailBill = paramsDic["target"] as ManufactureReportDetailDTO;//目的DTO

            // Only new target rows receive these mapped values, so a row that is already saved
            // keeps its stored links even when the source differs.
            if (newDetailBill.Status == DTOStatus.New)
            {
                newDetailBill.Project = detailBill.Project;
                // An object that is present but has a null ID counts as empty. For example, a
                // source Project whose ID is null leaves both Project and Idproject null on the
                // target, so the reference and its ID never disagree.
                if (newDetailBill.Project != null && newDetailBill.Project.ID == null)
                {
                    newDetailBill.Project = null;
                }
                // The ID field is derived from the reference after the cleanup above; it is not
                // copied from the source's own Idproject.
                newDetailBill.Idproject = newDetailBill.Project == null ? null : newDetailBill.Project.ID;

                newDetailBill.Inventory = detailBill.Inventory;
                if (newDetailBill.Inventory != null && newDetailBill.Inventory.ID == null)
                {
                    newDetailBill.Inventory = null;
                }
                newDetailBill.Idinventory = newDetailBill.Inventory == null ? null : newDetailBill.Inventory.ID;

                newDetailBill.Routing = detailBill.Routing;
                if (newDetailBill.Routing != null && newDetailBill.Routing.ID == null)
                {
                    newDetailBill.Routing = null;
                }
                newDetailBill.Idrouting = newDetailBill.Routing == null ? null : newDetailBill.Routing.ID;

                newDetailBill.Process = detailBill.Process;
                if (newDetailBill.Process != null && newDetailBill.Process.ID == null)
                {
                    newDetailBill.Process = null;
                }
                newDetailBill.IdProcess = newDetailBill.Process == null ? null : newDetailBill.Process.ID;

                // Customer goes through the same null-ID cleanup as the four references before it.
                newDetailBill.Customer = detailBill.Customer;
                if (newDetailBill.Customer != null && newDetailBill.Customer.ID == null)
                {
                    newDetailBill.Customer = null;
                }
                newDetailBill.Idcustomer = newDetailBill.Customer == null ? null : newDetailBill.Customer.ID;

                // These are plain copies of the upstream document links (order, sale order and
                // source voucher IDs, codes, timestamps and control values), with no checks
                // applied.
                newDetailBill.ManufactureOrderId = detailBill.ManufactureOrderId;
                newDetailBill.ManufactureOrderCode = detailBill.ManufactureOrderCode;
                newDetailBill.ManufactureOrderDate = detailBill.ManufactureOrderDate;
                newDetailBill.ManufactureOrderWorkShopId = detailBill.ManufactureOrderWorkShopId;
                newDetailBill.ManufactureOrderDetailId = detailBill.ManufactureOrderDetailId;
                newDetailBill.ManufactureOrderProcessDetailId = detailBill.ManufactureOrderProcessDetailId;
                newDetailBill.SaleOrderId = detailBill.SaleOrderId;
                newDetailBill.SaleOrderCode = detailBill.SaleOrderCode;
                newDetailBill.SaleOrderDetailId = detailBill.SaleOrderDetailId;
                newDetailBill.SourceVoucherId = detailBill.SourceVoucherId;
                newDetailBill.SourceVoucherCode = detailBill.SourceVoucherCode;
                newDetailBill.SourceVoucherTs = detailBill.SourceVoucherTs;
                newDetailBill.SourceVoucherDetailId = detailBill.SourceVoucherDetailId;
                newDetailBill.SourceVoucherDetailTs = detailBill.SourceVoucherDetailTs;
                newDetailBill.SourceVoucherCnyCtlFieldVal = detailBill.SourceVoucherCnyCtlFieldVal;
                newDetailBill.SourceVoucherDetailCnyCtlFieldVal = detailBill.SourceVoucherDetailCnyCtlFieldVal;
                newDetailBill.IdsourceVoucherType = detailBill.IdsourceVoucherType;
                newDetailBill.SourceVoucherType = detailBill.SourceVoucherType;

                // Process sub-unit settings, quantities and prices are copied as they are, with no
                // conversion through ProcessSubUnitExchangeRate here.
                newDetailBill.IsFinishProcess = detailBill.IsFinishProcess;
                newDetailBill.IsUseProcessSubUnit = detailBill.IsUseProcessSubUnit;
                newDetailBill.IdProcessSubUnit = detailBill.IdProcessSubUnit;
                newDetailBill.ProcessSubUnitExchangeRate = detailBill.ProcessSubUnitExchangeRate;
                newDetailBill.ProcessSubUnitQuantity = detailBill.ProcessSubUnitQuantity;
                newDetailBill.ProcessSubUnitUnQualifiedQuantity = detailBill.ProcessSubUnitUnQualifiedQuantity;
                newDetailBill.ProcessSubUnitLabourPrice = detailBill.ProcessSubUnitLabourPrice;
                newDetailBill.ProcessSubUnitOutSourceOrigDiscountPrice = detailBill.ProcessSubUnitOutSourceOrigDiscountPrice;
                newDetailBill.ProcessSubUnitOutSourceOrigPrice = detailBill.ProcessSubUnitOutSourceOrigPrice;
                newDetailBill.ProcessSubUnitOutSourceOrigTaxPrice = detailBill.ProcessSubUnitOutSourceOrigTaxPrice;
            }
        }
    }
}
