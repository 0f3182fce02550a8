/*
 * Creates a sales order by running validations, assigning a voucher code and then applying the
 * order's side effects on stock, credit, payments, warehouse and distribution. Input checks cover
 * organisations, subscriptions, offline or mobile duplicates, BOMs and prices, and they run before
 * the voucher code is set. Write-backs to source documents and stock, credit and serial-number
 * processing come after that. The isNeedAudit flag is computed once, stored back on the DTO as a
 * dynamic field, and decides whether stock, advance payment and WMS work happen now or are
 * deferred. Distribution vouchers and a third-party logistics request are issued last.
 */
using System;
using System.Collections.Generic;
using Ufida.T.AA.CheckBillDTO;
using Ufida.T.AA.DR.Interface;
using Ufida.T.AA.FI.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.BAP.BusinessApplication.BillInfoAdapter;
using Ufida.T.DI.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.AopBase.Exception;
using Ufida.T.EAP.DataStruct.Entity;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.ExceptionProcess;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.OSS;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.UFIDA.T.EAP.DTOPersister;
using Ufida.T.EAP.Voucher.Interface;
using Ufida.T.EAP.WF.DTO;
using Ufida.T.GL.DTO;
using Ufida.T.LM.Interface;
using Ufida.T.MA.BillInfoAdapter;
using Ufida.T.ME.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.Credit;
using Ufida.T.SA.DTO.Document;
using Ufida.T.SA.DTO.Marketing;
using Ufida.T.SA.Interface;
using Ufida.T.SA.Interface.Credit;
using Ufida.T.SA.Interface.Document;
using Ufida.T.SA.Interface.Marketing;
using Ufida.T.SCM.BE;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SCM.DTO;
using Ufida.T.SCM.FMSAdapter;
using Ufida.T.SCM.Interface;
using Ufida.T.SCM.SCM_BE.FMSAdapters;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Log.Domain;
using Ufida.T.ST.DTO;
using Ufida.T.ST.Interface;
using Ufida.T.UA.SA;
using Ufida.T.WF.Interface;

namespace Ufida.T.SA.BP
{
    public partial class SaleOrderBP : AbstractSalesBP<Ufida.T.SA.BE.SaleOrder, Ufida.T.SA.DTO.SaleOrderDTO, Ufida.T.SA.DTO.SaleOrderDetailDTO>
    {
        /// <summary>
        /// Nothing here catches exceptions, so any failing check or service call ends creation
        /// before the remaining steps run.
        /// </summary>
        public override void Create(SaleOrderDTO saleOrderDTO)
        {
            #region 处理配送模式的方向
            // Runs before base creation so every later step reads the settled distribution mode.
            transportDistribution.HandleDistributionMode(saleOrderDTO);
            #endregion
            base.Create(saleOrderDTO);
            this.PreCreate(saleOrderDTO);

            #region 收货仓库销售组织与客户市场组织判断
            // The null-conditional access passes null ids when the order has no receive warehouse
            // or no customer.
            SCMCollaborate.CheckReceiveWarehouseOrgan(saleOrderDTO.ReceiveWarehouse?.IdmarketingOrgan, saleOrderDTO.Customer?.IdPmarketingOrgan);
            #endregion

            #region 退货类型的单据没有单据类型时，将其置为红单
            RedVoucherWithReturnOrderTypeNull(saleOrderDTO);
            #endregion
            #region 订阅关系与单据业务类型的对应
            CheckSubscriptionsRelationWithBusinessType(saleOrderDTO);
            #endregion
            #region 订单是否存在退货类型，不符合校验通过
            this.CheckDetailsPresentInfo(saleOrderDTO);
            #endregion

            #region 校验单据是否已存在（订单脱机单据校验）
            bool _IfCheckOfflineExist = SCMOption.GetBoolAccValue("SA", "ValidateExistsOffline");  //获取是否启用订单脱机的参数
            bool IsOfflineOrder = false;
            // An order counts as offline only when the option is on and the DTO carries a
            // uniquekeyGuid. The guid text becomes ExternalCode, which the duplicate check below
            // looks up.
            if (_IfCheckOfflineExist && saleOrderDTO.GetDynamicFieldValue("uniquekeyGuid") != null)
            {
                IsOfflineOrder = true;
                saleOrderDTO.ExternalCode = saleOrderDTO.GetDynamicFieldValue("uniquekeyGuid").ToString();
            }
            // A caller-supplied IsNeedAudit value overrides the default. For example, if the field
            // holds false, stock, advance payment and WMS steps run at once even when the default
            // would require audit.
            bool isNeedAudit = saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit) != null ? (bool)saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit) : this.IsSaleOrderNeedAudit;
            saleOrderDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, isNeedAudit);
            #endregion

            #region 销售订单回写来源单据
            // Only quotation sources get their relation set here. The quotation and stock sales
            // report write-backs happen later, after the voucher code is assigned.
            if (saleOrderDTO.SourceVoucherType != null && saleOrderDTO.SourceVoucherType.Equals(VoucherType.SaleQuotation))
            {
                IUpdateBackSaleOrderSourceRelation saleOrderService = UpdateBackSaleOrderSourceRelationFactory.Instance.Create(saleOrderDTO.SourceVoucherType, saleOrderDTO);
                saleOrderService.CreateSetSourceRelation(saleOrderDTO);
            }
            #endregion

            #region 校验销售组织权限
            this.ValidMarketingOrgan(saleOrderDTO);
            #endregion

            #region 新建数据库事务
            base.Be.Create(saleOrderDTO);
            #endregion

            #region 配置商品，校验BOM及配置时有无重复数据
            // Runs after Be.Create and before the duplicate and price checks.
            this.ValidDetailBOM(saleOrderDTO);
            #endregion

            // The duplicate check applies to offline orders and to calls flagged CallFromMB, and
            // only when the DTO status is New.
            if (IsOfflineOrder || (saleOrderDTO.GetDynamicFieldValue("CallFromMB") != null && (bool)saleOrderDTO.GetDynamicFieldValue("CallFromMB")))
            {
                if (saleOrderDTO.Status == DTOStatus.New)
                {
                    //根据外部来源单据号检查手机单据是否存在
                    MBSaleOrderBPForValidate validateBP = new MBSaleOrderBPForValidate();
                    if (validateBP.IsExit(saleOrderDTO.ExternalCode, true))
                    {
                        // The thrown exception carries ID, DocCode and TotalAmount only when
                        // FindRepeatCode returns a document. TotalAmount is added only when that
                        // document has a non-null OrigTaxAmount.
                        var repeatDoc = MBAdapter.FindRepeatCode(saleOrderDTO.ExternalCode, saleOrderDTO.ID, saleOrderDTO);

                        //销货清单单据在处理，请稍后再试
                        BusinessException ex = new BusinessException("SA_MB00004");
                        if (repeatDoc != null)
                        {
                            ex.Data.Add("ID", repeatDoc.ID.ToString());
                            ex.Data.Add("DocCode", repeatDoc.Code.ToString());
                            if (repeatDoc.GetFieldValue("OrigTaxAmount") != null)
                            {
                                ex.Data.Add("TotalAmount", repeatDoc.GetFieldValue("OrigTaxAmount").ToString());
                            }
                        }
                        throw ex;
                    }
                }
            }
            #region 校验报价维度（数量、价格、金额）
            PriceAmountUtil.ValidateQuantityPriceAmount<SaleOrderDetailDTO>(saleOrderDTO, BusinessVoucherTypeEnum.SA.SaleOrder, saleOrderDTO.SaleOrderDetails);
            #endregion

            #region 分摊后价格验证
            // The user-defined field check is nested inside this block, so it runs only when both
            // options are on.
            if (SCMOption.GetBoolAccValue("SA", "IsValidateOrigPrice"))
            {
                PriceAmountUtil.ValidateOrigPriceAmount(saleOrderDTO, BusinessVoucherTypeEnum.SA.SaleOrder, saleOrderDTO.SaleOrderDetails);
                // 验证报价维度的自定义项字段
                if (SCMOption.GetBoolAccValue("SA", "IsValidateUserdefdecm"))
                {
                    // 1.获取该档案的报价维度对应的参照字段
                    IVoucherService srv = ServiceFactory.getService() as IVoucherService;
                    VoucherInfo info = srv.getVoucherInfo("SaleOrder");
                    string dimension = "";
                    // Finds the first SaleOrderDetails column whose name contains priuserdefdecm
                    // and whose expression contains OrigPrice. The break leaves only the column
                    // loop, and the table loop continues.
                    foreach (TableInfo table in info.Tables)
                    {
                        if (table.Name == "SaleOrderDetails")
                        {
                            foreach (TableColumnInfo column in table.Columns)
                            {
                                if (column.Name.IndexOf("priuserdefdecm") >= 0 && column.Expression.IndexOf("OrigPrice") >= 0)
                                {
                                    dimension = column.Name;
                                    break;
                                }
                            }
                        }
                    }
                    // 2.用反射方法取得相应的参照字段，并检验是否为空
                    if (!string.IsNullOrEmpty(dimension))
                    {
                        PriceAmountUtil.ValidateUserDefAmount(saleOrderDTO, BusinessVoucherTypeEnum.SA.SaleOrder, saleOrderDTO.SaleOrderDetails, dimension);
                    }
                }
            }
            #endregion

            #region 生成单号
            ServiceFactory.getService();
            // Boolean.Parse throws FormatException when the field text is not "True" or "False"
            // (case-insensitive). The __ManByAuto__ flag is set before the SA03 code is generated.
            if (saleOrderDTO.GetFieldValue("IsAutoCodeByMB") != null && Boolean.Parse(saleOrderDTO.GetFieldValue("IsAutoCodeByMB").ToString()))
            {
                saleOrderDTO.SetFieldValue("__ManByAuto__", true);
            }
            SCMVoucherCode.SetVoucherCodeForCreate("SA03", saleOrderDTO);
            #endregion
            #region 回写来源单据
            // Write-back uses the "Create" action. A source type other than quotation or stock
            // sales report gets no write-back.
            if (saleOrderDTO.SourceVoucherType != null)
            {
                if (saleOrderDTO.SourceVoucherType.Equals(VoucherType.SaleQuotation))
                {
                    SaleQuotationBP saleQuotationBP = new SaleQuotationBP();
                    saleQuotationBP.UpdateBack(saleOrderDTO, null, VoucherType.SaleOrder, "Create");
                }
                else if (saleOrderDTO.SourceVoucherType.Equals(VoucherType.StockSalesReport))
                {
                    IStockSalesReportService productMarketService = ServiceFactory.getService() as IStockSalesReportService;
                    productMarketService.UpdateBackStockSalesReportOrderStatus(saleOrderDTO.SourceVoucherId, true, "Create");
                }
            }
            #endregion
            // Example: when Value is "1" and isNeedAudit is true, serviceCurrent.Create is not
            // called. When Value is "0", it is called whatever the audit flag.
            SM.AccountInfo.DTO.AccInformationDTO property = SaleOption.GetProperty(string.Empty, "OrderUsingQuantityControlTime");
            ICurrentStockContext serviceCurrent = ServiceFactory.getService() as ICurrentStockContext;
            if (property.Value == "0")
            {
                serviceCurrent.Create(saleOrderDTO);
            }
            //库存控制是在审批通过以后才扣减模拟库存，所以当需要审批时（订阅单据不需要到这里再扣减模拟库存了）
            else if (!isNeedAudit)
            {
                serviceCurrent.Create(saleOrderDTO);
            }
            #region 订单可用量控制
            // Null stands in for a previous order, as this is a creation. The audit flag is passed
            // so the control can take the deferral into account.
            this.QuantityAvailableControl(null, saleOrderDTO, isNeedAudit);
            #endregion

            #region 信用额度处理
            EnumItem operation = SCMEnum.GetEnumValue("OperationType", "Add");
            Credit.CreditOccupancyBP csv = new Credit.CreditOccupancyBP();
            List<CreditOccupancyDTO> occupancyList = new List<CreditOccupancyDTO>();
            // With no old order, CalcVariance fills occupancyList with the new order's credit
            // occupancy. Save then stores that list under the same Add operation.
            csv.CalcVariance(null, saleOrderDTO, operation, occupancyList, CreditCalcOpportunity.CreateOrUpdateCalcVariance);
            csv.Save(occupancyList, operation);
            #endregion
            if (!isNeedAudit)
            {
                #region 生成销售预收款
                // Advance payments are generated at this point only for orders that skip audit.
                this.SaveArapPayment(saleOrderDTO);
                #endregion
            }
            #region 销售订单生单时更新SCM协作表记录状态
            this.UpdateCollaborate(saleOrderDTO);

            #region 唯一码操作
            var _serial_number_service = ServiceFactory.getService() as ISerialNumber;
            // Serial-number processing runs for every created order, whatever the audit flag.
            _serial_number_service.DoSN(saleOrderDTO);

            #endregion
            #endregion

            #region wms
            if (!isNeedAudit)
            {
                SCMWMS wms = new SCMWMS();
                // Warehouse operations are sent here only when no audit is needed.
                wms.ExecuteWMSOpt(saleOrderDTO, "SaleOrder", "Create");
            }
            #endregion

            #region 销售订单增加单独的生成配送的处理 
            string distributionBasis = SCMOption.GetAccValue("LM", "DistributionBasis");
            // Distribution vouchers are generated only when all of these hold: isfromdelivery is
            // true, logistics status is Received, the basis option is "43", and the basis does not
            // require audit. The red-voucher flag is set before GenVoucher is called.
            if (SCMExt.GetFieldValue<bool>(saleOrderDTO, "isfromdelivery"))
            {
                if (saleOrderDTO.LogisticsStatus?.Id == SCMEnum.LogisticsStatus.Recieved.Id)
                {
                    if (distributionBasis == "43" && !SCMTransportDistributionHelper.DistributionBasisIsNeedAudit())
                    {
                        SCMTransportDistributionHelper.SetAppGenRedVoucher(saleOrderDTO,true);
                        this.TransportDistributionGenVoucherSv.GenVoucher(saleOrderDTO);
                    }
                }
            }
            #endregion 
            #region 添加请求第三方物流公司的方法（生成单号）  
            // isCodeExt is set on the DTO before transportDistribution.Create, so that call sees
            // it.
            if (CheckDistributionToTMS(saleOrderDTO))
            {
                saleOrderDTO.SetDynamicFieldValue("isCodeExt", true);
                transportDistribution.Create(saleOrderDTO);
            }
            #endregion  


        }
    }
}
