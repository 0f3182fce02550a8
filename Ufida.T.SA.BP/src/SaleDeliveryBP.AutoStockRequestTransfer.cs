/*
 * Fills in a sale delivery voucher (type SA04) that is generated automatically from a source
 * voucher, checks whether such a generated voucher was later deleted or changed, and submits a
 * delivery to workflow. Code "ST1001" stands for a stock record source and "PU03" for a purchase
 * arrival source. SetAutoStockRequestTransferProp checks the customer and the maker, then copies
 * header and line data from the source. It keeps only delivery lines that match a source line and
 * prices any line left at zero through the price strategy service and one shared algorithm helper.
 * CheckVoucherUpdated compares a caller-held timestamp with the stored one, and ApprovalProcess
 * adds voucher identity to workflow errors before rethrowing them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.AA;
using Ufida.T.SA.DTO;
using Ufida.T.ST.DTO;
using Ufida.T.SA.BE;
using Ufida.T.PU.DTO;
using Ufida.T.SM.VoucherSetting.DTO;
using System.Data;
using Ufida.T.SCM.Base.CommandMode;
using Ufida.T.SM;
using Ufida.T.SCM.Base;
using Ufida.T.Kernel;
using Ufida.T.SCM.Base.Algorithm;
using Ufida.T.SourceControl;
using Ufida.T.EAP.DBLayer;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.MB.DTO.LBS;
using Ufida.T.UA.SA;
using Ufida.T.PR.DTO;
using Ufida.T.LM.DTO.LogisticsMoudle.Device;
using Ufida.T.EAP.OSS.Interface;
using Ufida.T.EAP.OSS.OSSPubBucketHelper;
using Ufida.T.EAP.DBLayer.Utils;
using Ufida.T.SA.Interface.UE;
using Ufida.T.MB.DTO;
using System.Web.Script.Serialization;
using Ufida.T.MB.DTO.LBS.DTO;
using Ufida.T.LM.DTO.TransportDistribution.MB;
using Ufida.T.LM.DTO.Location;
using Ufida.T.SA.Interface;
using Ufida.T.SM.DTO;
using Ufida.T.LM.Interface.BP.TransportDistribution;
using Ufida.T.UA.SA.DTO;
using Ufida.T.LM.DTO.TransportDistribution.DTO;
using System.Linq.Expressions;
using Ufida.T.SCM.Base.QueryPlan;
using Ufida.T.ARAP.DTO;
using Ufida.T.ARAP.Interface;
using Ufida.T.LM.Interface;
using Ufida.T.CM.Interface;
using Ufida.T.ST.Interface;
using Ufida.T.PR.Interface;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.PR.BP;
using Ufida.T.MB.Interface;
using Ufida.T.EAP.WF.Interface;
using Lanmeria.TP.EAP.Cloud.Interface;
using Ufida.T.SCM.Base.VoucherDesign.EmbededSubTableView;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.SA.Base.Component;
using Ufida.T.SA.Interface.Send.BE;
using Ufida.T.SA.Interface.Pay.BP;
using Ufida.T.DR.Interface;
using Ufida.T.BAP.BusinessApplication.VoucherCancel;
using Ufida.T.LM.Interface.BP.NewLogistics;
using Ufida.T.LM.DTO.NewLogistics;
using Ufida.T.LM.Interface.BP.LogisticsMoudle;
using Ufida.T.BAP.Base;
using Ufida.T.SM.VoucherSetting.Interface;
using Lanmeria.T.MiniProgram.Model;
using Ufida.T.SM.Interface;
using Ufida.T.SM.VoucherSetting.BP;
using Ufida.T.EAP.BERegister;
using Ufida.T.EAP.BusinessEventInterface;
using Ufida.T.PR.DTO.PrepareDeal;
using Ufida.T.PR.Interface.PrepareDeal;
using Ufida.T.ME.Interface;
using Ufida.T.GL.Interface;
using Ufida.T.GL.DTO;
using Ufida.T.FD.Interface;
using Ufida.T.FD.Interface.DTO;
using Ufida.T.FD.Interface.BP;
using Ufida.T.CS.DTO;
using Ufida.T.LM.Interface.BP.NewPayment;
using Ufida.T.LM.DTO.TransportDistribution;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.Excel.ExcelLibrary.IO.ExcelXml.ExcelXmlWorkbook.DataValidation;
using Aspose.Cells;
using Ufida.T.FI.DTO;
using Ufida.T.FI.Interface.GL;
using Ufida.T.BAP.WorkFlow.STARTENGINE.BP.EAP;
using Ufida.T.BAP.Base.BE;
using Ufida.T.SA.BE.Base;
using Ufida.T.SCM.Base.Imp.New;
using Ufida.T.CS.Interface;
using Ufida.T.AA.Interface;
using Ufida.T.AA.FI.DTO;
using Ufida.T.AA.DTO;
using Ufida.T.AA.DTO.Search;
using Ufida.T.AA.DTO.PriceStrategy;
using Ufida.T.AA.DTO.BD;
using Ufida.T.RE.DTO;
using Ufida.T.RE.Interface;
using Ufida.T.AA.DR.Interface;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.SA.Interface.BE;
using Ufida.T.CS.DTO.BP;


namespace Ufida.T.SA.BP {
    using DTO = Ufida.T.EAP.Domains.DTO;
	public partial class SaleDeliveryBP : AbstractSalesBP<SaleDelivery, SaleDeliveryDTO, SaleDeliveryDetailDTO> {
        /// <summary>
        /// Mutates headSaleVoucher in place from heaDTO. heaDTO must be an RDRecordDTO when
        /// srcVoucerTypeCode is "ST1001" and a PurchaseArrivalDTO when it is "PU03". With any other
        /// code the source-detail dictionary stays empty, so the filter on SaleDeliveryDetails
        /// removes every line. A null code throws at the first Equals.
        /// </summary>
        private void SetAutoStockRequestTransferProp(SaleDeliveryDTO headSaleVoucher, DTO heaDTO, string srcVoucerTypeCode)
        {
            #region 出入库转存货的自动生成销货发货单
            {
                //一旦工作流任何一个节点被“驳回”或“弃审当前”，客户属性变化等。
                if (headSaleVoucher.Customer != null && headSaleVoucher.Customer.Disabled)
                {
                    // A disabled customer stops generation, and the exception carries the
                    // customer's code and name. A null customer passes this check.
                    throw new BusinessException("SA_StockRequestAutoTransferCustomerStop", headSaleVoucher.Customer.Code + " " + headSaleVoucher.Customer.Name);
                }
                // The code is regenerated from the SA04 numbering rule when the voucher has no
                // code, or when the current marketing organ is not headquarters. In that case the
                // "__ManByAuto__" dynamic flag is set as well.
                object organId = SCMSystem.GetCurrentMarketingOrgan().ID;
                if (SCMExt.IsNullOrEmpty(headSaleVoucher.Code) || !SCMAA.IsHeaderQuater(organId))
                {
                    headSaleVoucher.SetDynamicFieldValue("__ManByAuto__", true);
                    headSaleVoucher.Code = SCMVoucherCode.GetVoucherCodeByDTO("SA04", headSaleVoucher);
                }
                headSaleVoucher.DataSource = DataSource.TWEB;
                IUserService types = ServiceFactory.getService() as IUserService;
                // The maker is always the user returned by UnifyJoinHeadSaleDispatchMaker, not the
                // current user. A stopped user aborts the whole generation.
                UserDTO maker = types.FindById(SCMAutoStockRequest.UnifyJoinHeadSaleDispatchMaker());
                if (maker.IsStoped)
                {
                    throw new BusinessException("SA_StockRequestAutoTransfer_SD_MakerIsStop");
                }
                headSaleVoucher.Maker = maker.PersionName;
                headSaleVoucher.MakerId = maker.ID;
                headSaleVoucher.IsStockRequestAutoTransfer = true;

                // Copies header fields from the source onto the delivery. The organ, warehouse,
                // project and memo assignments below run after this copy, so their values win over
                // whatever it wrote.
                DTOHelper.CopyDto(heaDTO, headSaleVoucher, true);
                //注意排重
                Dictionary<object, DTO> srcListDetailIDs = new Dictionary<object, DTO>();
                if (srcVoucerTypeCode.Equals("ST1001"))
                {
                    RDRecordDTO recordHead = heaDTO as RDRecordDTO;
                    headSaleVoucher.IdmarketingOrgan = recordHead.IdmarketingOrgan;
                    headSaleVoucher.MarketingOrgan = recordHead.MarketingOrgan;
                    headSaleVoucher.Warehouse = recordHead.Warehouse;
                    headSaleVoucher.Idwarehouse = recordHead.Idwarehouse;
                    // The project is taken only when the source has one that is enabled; otherwise
                    // the delivery keeps its current project. Disabled departments and clerks are
                    // cleared so that the saved voucher references no stopped records.
                    if (recordHead.Project != null && !recordHead.Project.Disabled)
                    {
                        headSaleVoucher.Project = recordHead.Project;
                        headSaleVoucher.Idproject = recordHead.Idproject;
                    }
                    if (headSaleVoucher.Department != null && headSaleVoucher.Department.Disabled)
                    {
                        headSaleVoucher.Department = null;
                        headSaleVoucher.Iddepartment = null;
                    }
                    if (headSaleVoucher.Clerk != null && headSaleVoucher.Clerk.Disabled)
                    {
                        headSaleVoucher.Clerk = null;
                        headSaleVoucher.Idclerk = null;
                    }
                    headSaleVoucher.Memo = recordHead.Memo;
                    // Same dedupe rule as the purchase branch: the first source line per transfer
                    // detail id wins.
                    recordHead.RDRecordDetails.ForEach(r =>
                    {
                        object id = r.GetFieldValue("TransferVoucherDetailId");
                        if (!srcListDetailIDs.ContainsKey(id))
                        {
                            srcListDetailIDs.Add(id, r);
                        }
                    });
                }
                else if (srcVoucerTypeCode.Equals("PU03"))
                {
                    PurchaseArrivalDTO purchase = heaDTO as PurchaseArrivalDTO;
                    headSaleVoucher.IdmarketingOrgan = purchase.IdmarketingOrgan;
                    headSaleVoucher.MarketingOrgan = purchase.MarketingOrgan;
                    headSaleVoucher.Warehouse = purchase.Warehouse;
                    headSaleVoucher.Idwarehouse = purchase.Idwarehouse;
                    if (purchase.Project != null && !purchase.Project.Disabled)
                    {
                        headSaleVoucher.Project = purchase.Project;
                        headSaleVoucher.Idproject = purchase.Idproject;
                    }
                    if (headSaleVoucher.Department != null && headSaleVoucher.Department.Disabled)
                    {
                        headSaleVoucher.Department = null;
                        headSaleVoucher.Iddepartment = null;
                    }
                    if (headSaleVoucher.Clerk != null && headSaleVoucher.Clerk.Disabled)
                    {
                        headSaleVoucher.Clerk = null;
                        headSaleVoucher.Idclerk = null;
                    }
                    headSaleVoucher.Memo = purchase.Memo;
                    purchase.Details.ForEach(r =>
                    {
                        object id = r.GetFieldValue("TransferVoucherDetailId");
                        if (!srcListDetailIDs.ContainsKey(id))
                        {
                            srcListDetailIDs.Add(id, r);
                        }
                    });
                }
                // Keeps only delivery lines whose TransferVoucherDetailId matches a source line.
                // For example, delivery lines A, B, C against source A, B leave A and B. This must
                // run before the loop below, whose dictionary indexer would throw for an unmatched
                // id.
                headSaleVoucher.SaleDeliveryDetails = headSaleVoucher.SaleDeliveryDetails.Where(s => srcListDetailIDs.ContainsKey(s.GetFieldValue("TransferVoucherDetailId"))).ToList();
                IPriceStrategyService pricesrv = ServiceFactory.getService() as IPriceStrategyService;
                // One helper is built for the whole voucher, using the tax-inclusive price option.
                // Each line is attached to it through SetVoucherDetail before any price change is
                // computed.
                AlgorithmHelper<DTO> helper = SCMValidate.GetAlgorithmHelper(headSaleVoucher, "SA04", SCMOption.IsPriceReportingWithTax(), null);
                // Receipt invoices are priced from the discount price only and get amounts
                // recalculated even when a price exists. InvoiceType must not be null here.
                bool isReceipt = headSaleVoucher.InvoiceType.Code.Equals(SaleDeliveryInvoiceType.Receipt.Code);
                foreach (SaleDeliveryDetailDTO detail in headSaleVoucher.SaleDeliveryDetails)
                {
                    object id = detail.GetFieldValue("TransferVoucherDetailId");
                    DTO srcDetail = srcListDetailIDs[id];
                    // Line fields are copied from the matching source line first. The warehouse,
                    // location, project and receive-voucher fields are then overwritten explicitly
                    // per source type.
                    DTOHelper.CopyDto(srcDetail, detail, true);
                    detail.DataSource = DataSource.TWEB;
                    if (srcVoucerTypeCode.Equals("ST1001"))
                    {
                        RDRecordDTO record = heaDTO as RDRecordDTO;
                        RDRecordDetailDTO recordDetail = srcDetail as RDRecordDetailDTO;
                        detail.Idwarehouse = recordDetail.Idwarehouse;
                        detail.Warehouse = recordDetail.Warehouse;
                        // Source location rows are rebuilt as new InventoryLocationDTO entries
                        // with status New, carrying units and exchange rate. When the source has
                        // no location rows, the delivery's existing locations are left untouched.
                        if (recordDetail.LocationDetails.Count > 0)
                        {
                            detail.InventoryLocation = recordDetail.InventoryLocation;
                            detail.InventoryLocations = recordDetail.LocationDetails.Select(s => new InventoryLocationDTO()
                            {
                                Status = DTOStatus.New
                                ,
                                IdinvLocation = s.IdinvLocation
                                ,
                                Code = s.Code
                                ,
                                Name = s.Name
                                ,
                                Quantity = s.Quantity
                                ,
                                Quantity2 = s.Quantity2
                                ,
                                Idunit = s.Idunit
                                ,
                                Idunit2 = s.Idunit2
                                ,
                                Unit = s.Unit
                                ,
                                Unit2 = s.Unit2
                                ,
                                UnitExchangeRate = s.ChangeRate
                            }).ToList();
                        }
                        detail.Project = recordDetail.Project;
                        detail.Idproject = recordDetail.Idproject;
                        // For inventories whose value type id is "133", the receive voucher code,
                        // id and detail id point at this stock record and its line.
                        if (detail.Inventory.ValueType.Id.ToUpper() == "133".ToUpper())
                        {
                            detail.ReceiveVoucherCode = record.Code;
                            detail.ReceiveVoucherDetailId = recordDetail.ID;
                            detail.ReceiveVoucherId = record.ID;
                        }
                    }
                    else if (srcVoucerTypeCode.Equals("PU03"))
                    {
                        PurchaseArrivalDTO purchaseArrival = heaDTO as PurchaseArrivalDTO;
                        PurchaseArrivalDetailDTO purchaseDetail = srcDetail as PurchaseArrivalDetailDTO;
                        detail.Idwarehouse = purchaseDetail.Idwarehouse;
                        detail.Warehouse = purchaseDetail.Warehouse;
                        if (purchaseDetail.InvLocationDetails.Count > 0)
                        {
                            detail.InventoryLocation = purchaseDetail.InventoryLocation;
                            detail.InventoryLocations = purchaseDetail.InvLocationDetails.Select(s => new InventoryLocationDTO()
                            {
                                Status = DTOStatus.New
                                ,
                                IdinvLocation = s.IdinvLocation
                                ,
                                Code = s.Code
                                ,
                                Name = s.Name
                                ,
                                Quantity = s.Quantity
                                ,
                                Quantity2 = s.Quantity2
                                ,
                                Idunit = s.Idunit
                                ,
                                Idunit2 = s.Idunit2
                                ,
                                Unit = s.Unit
                                ,
                                Unit2 = s.Unit2
                                ,
                                UnitExchangeRate = s.UnitExchangeRate
                            }).ToList();
                        }
                        detail.Project = purchaseDetail.Project;
                        detail.Idproject = purchaseDetail.Idproject;
                        if (detail.Inventory.ValueType.Id.ToUpper() == "133".ToUpper())
                        {
                            // For a purchase arrival, the receive link comes from the first record
                            // in the "RDRecords" dynamic field only. That record's lines are
                            // searched for one whose SourceVoucherDetailId equals this arrival
                            // line's ID. The code is the arrival's, while the ids are the record
                            // line's. If no record line matches, the receive fields stay as
                            // copied.
                            IList rdRecords = purchaseArrival.GetFieldValue("RDRecords") as IList;
                            if (rdRecords.Count > 0)
                            {
                                RDRecordDetailDTO rdRecordDetail = (rdRecords[0] as RDRecordDTO).RDRecordDetails.FirstOrDefault(f=>f.SourceVoucherDetailId.Equals(purchaseDetail.ID));
                                if (rdRecordDetail!=null)
                                {
                                    detail.ReceiveVoucherCode = purchaseArrival.Code;
                                    detail.ReceiveVoucherDetailId = rdRecordDetail.ID;
                                    detail.ReceiveVoucherId = rdRecordDetail.IdrDRecordDTO;
                                }
                            }
                        }
                    }
                    // Chooses the price that decides whether a lookup is needed. Receipts use
                    // OrigDiscountPrice. Other invoices use OrigTaxPrice when TaxFlag is set and
                    // OrigDiscountPrice otherwise, with null treated as 0.
                    decimal discPrice = 0;
                    if (isReceipt)
                    {
                        discPrice = detail.OrigDiscountPrice ?? 0;
                    }
                    else
                    {
                        discPrice = detail.TaxFlag ? (detail.OrigTaxPrice ?? 0) : (detail.OrigDiscountPrice ?? 0);
                    }
                    // A zero price triggers a price lookup. A non-zero price on a receipt only
                    // recalculates amounts. A non-zero price on any other invoice leaves the line
                    // as copied.
                    if (discPrice == decimal.Zero)
                    {
                        DetailAdapter<DTO> fda = AdapterFactory<DTO>.GetAdapter(detail, "104");
                        helper.SetVoucherDetail(fda);
                        // The sale price is looked up by department, customer, inventory, unit,
                        // voucher date, quantity, marketing organ, line warehouse and batch. This
                        // means the warehouse must already be set on the line.
                        PriceTraceDTO priceTrace = pricesrv.GetSalePrice(headSaleVoucher.Department
                            , headSaleVoucher.Customer
                            , detail.Inventory
                            , detail.Unit
                            , headSaleVoucher.VoucherDate
                            , detail.Quantity
                            , headSaleVoucher.IdmarketingOrgan
                            , detail.Idwarehouse
                            , detail.Batch);
                        // With no price found, or on a gift line, both prices are zeroed. The
                        // discount-price change matching the tax flag is then run so that amounts
                        // follow the zero price, and Price is cleared too.
                        if (priceTrace == null || detail.IsPresent)
                        {
                            fda.OrigTaxPrice = 0;
                            fda.OrigDiscountPrice = 0;
                            if (fda.TaxFlag)
                            {
                                helper.DiscountTaxPriceChange();
                            }
                            else
                            {
                                helper.DiscountPriceChange();
                            }
                            detail.Price = 0;
                        }
                        else
                        {
                            // Applies the found price through the helper. The strategy type id and
                            // name are recorded only when the price source maps to a known
                            // strategy enum item.
                            SCMPriceStrategy.SetSalePriceStrategy(helper, fda, priceTrace);
                            EnumItem strategyItem = SCMPriceStretegy.GetSalePriceStretegyEnumFromPriceSource(priceTrace.PriceSource);
                            if (strategyItem != null)
                            {
                                detail.PriceStrategyTypeId = strategyItem.Id;
                                detail.PriceStrategyTypeName = strategyItem.Name;
                            }
                        }
                    }
                    else if (isReceipt)
                    {
                        DetailAdapter<DTO> fda = AdapterFactory<DTO>.GetAdapter(detail, "104");
                        helper.SetVoucherDetail(fda);
                        helper.AmountChange();
                    }

                    if (srcVoucerTypeCode.Equals("ST1001"))
                    {
                        // Stock-record lines derive the discount from the tax amount and the
                        // discount rate as amount × (1/rate − 1). For example, OrigTaxAmount 90 at
                        // rate 0.9 gives 90 × 0.111… = 10. A null or zero rate skips this, which
                        // also avoids dividing by zero.
                        if (detail.DiscountRate != null && detail.DiscountRate != 0 && detail.OrigTaxAmount != null)
                        {
                            detail.OrigDiscount = SCMFormat.FormatAmount(detail.OrigTaxAmount * ((1 / detail.DiscountRate) - 1));
                            detail.Discount = SCMFormat.FormatAmount(detail.TaxAmount * ((1 / detail.DiscountRate) - 1));
                        }
                    }
                }
            }

            #endregion
            // Runs once after every line has its final price and amounts.
            SetRefPriceCollection(headSaleVoucher);
        }
        #region 检查根据来源单据生成的单据是否被删除或修改
        /// <summary>
        /// Looks the voucher up by code when one is given and by id otherwise. When neither is
        /// given, nothing is loaded and the voucher counts as deleted.
        /// </summary>
        public CheckVoucherUpdatedReturnEntity CheckVoucherUpdated(CheckVoucherUpdatedParamEntity Param)
        {
            var ReturnEntity = new CheckVoucherUpdatedReturnEntity();
            SaleDeliveryDTO _currSaleDTO = null;
            if (!string.IsNullOrEmpty(Param.refVoucherCode))
            {
                _currSaleDTO = FindByCode(Param.refVoucherCode);
            }
            else if (Param.refVoucherId != null)
            {
                _currSaleDTO = FindById(Param.refVoucherId);
            }
            // A found DTO with an empty ID is treated the same as not found.
            ReturnEntity.hasDeleted = _currSaleDTO == null || _currSaleDTO.ID.ToStr("") == "";
            // Compares timestamps ignoring case. If the voucher is missing, its null Ts equals a
            // null Param.ts, which gives hasUpdated false. Against any non-null ts it gives true.
            ReturnEntity.hasUpdated = !string.Equals(_currSaleDTO?.Ts, Param.ts, StringComparison.OrdinalIgnoreCase);//字符串忽略大小写。
            return ReturnEntity;
        }
        #endregion

        /// <summary>
        /// Does nothing unless the approval-flow option is on and the SA04 voucher type exists and
        /// requires workflow.
        /// </summary>
        public void ApprovalProcess(SaleDeliveryDTO saleDelivery)
        {
            if (!SCMOption.App_lanmeria_ApprovalFlow())
                return;
            VoucherTypeDTO voucherType = SCMVoucherType.GetVoucherType("SA04");
            if (voucherType == null || (!voucherType.IsNeedWorkFlow))
                return;
            // A non-empty "nextnodeid" dynamic field sends the voucher to that node. When the
            // field is missing or empty, the submit manager is built without a node.
            object nextnodeid = saleDelivery.GetDynamicFieldValue("nextnodeid");
            VoucherSubmitManage<SaleDeliveryDTO> manage;
            if (nextnodeid == null || string.IsNullOrEmpty(nextnodeid.ToString()))
            {
                manage = new VoucherSubmitManage<SaleDeliveryDTO>("SA04", saleDelivery);
            }
            else
            {
                manage = new VoucherSubmitManage<SaleDeliveryDTO>("SA04", saleDelivery, nextnodeid.ToString());
            }
            try
            {   
                manage.Submit();
            }
            catch (BusinessException ex)
            {
                // When workflow reports several possible next nodes, a new EXWF0001 exception
                // carrying ID, DocCode and a formatted TotalAmount is thrown instead of the
                // original.
                if (ex.ErrorCode == "WF_MoreNextNodeException")
                {
                    throw new BusinessException()
                    {
                        ErrorCode = "EXWF0001",
                        Data = {
                            { "ID",saleDelivery.ID.ToString() },
                            { "DocCode",saleDelivery.Code.ToString() },
                            { "TotalAmount",(SCMFormat.FormatAmount(saleDelivery.OrigTaxAmount)).ToString() }
                        }
                    };
                }
                // Every other business exception gets ID, DocCode and the unformatted
                // OrigTaxAmount added to its Data and is rethrown. Non-business exceptions pass
                // through without these entries.
                ex.Data.Add("ID", saleDelivery.ID.ToString());
                ex.Data.Add("DocCode", saleDelivery.Code.ToString());
                ex.Data.Add("TotalAmount", saleDelivery.OrigTaxAmount.ToString());
                throw ex;
            }
        }

       

    }
}
