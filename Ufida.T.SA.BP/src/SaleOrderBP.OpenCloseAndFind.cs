using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Data;

using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.SA.Interface;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.Credit;

using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.Interface;
using Ufida.T.SA.BE;
using Ufida.T.ST.Interface;
using Ufida.T.ME.Interface;
using Ufida.T.ARAP.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.PR.DTO;
using Ufida.T.SA.BP.Credit;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.BusinessApplication.Exception;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.DTO;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.UA.SA;
using Ufida.T.SM.DTO;
using Ufida.T.EAP.Domains.Log;
using Ufida.T.LM.Interface;
using Ufida.T.Mobile.App.Interface;
using Lanmeria.TP.EAP.Cloud.Interface;
using Ufida.T.BAP.BusinessApplication.Voucher;
#if !Portable
using Ufida.T.EAP.BusinessApplication;
#endif

namespace Ufida.T.SA.BP {
    using DTO = Ufida.T.EAP.Domains.DTO;
    public partial class SaleOrderBP : AbstractSalesBP<SaleOrder, SaleOrderDTO, SaleOrderDetailDTO> {
        public override void Open(SaleOrderDTO saleOrderDTO) {
            if (saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit) == null)
            {
                saleOrderDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, IsSaleOrderNeedAudit);
            }
            SyncReferenceProperty(true, saleOrderDTO);
            SaleOrderDTO dtoCloned = (SaleOrderDTO)saleOrderDTO.CloneHead();
            IList<SaleOrderDetailDTO> saleorderDetail = new List<SaleOrderDetailDTO>();
            foreach (SaleOrderDetailDTO detail in saleOrderDTO.SaleOrderDetails)
            {
                if (detail.IsClose)
                {
                    saleorderDetail.Add(detail);
                }
            }
            dtoCloned.SaleOrderDetails = saleorderDetail;
            base.Be.Open(saleOrderDTO);
            if (dtoCloned.SaleOrderDetails.Count > 0) {
                ((ICurrentStockContext)ServiceFactory.getService()).Open(dtoCloned);
                ((ISerialNumber)ServiceFactory.getService()).SaleOrderSNOpen(dtoCloned);

                //信用开启，批售订单开启
                EnumItem operationType = SCMEnum.GetEnumValue("OperationType", "Open");
                CreditOccupancyBP bp = new CreditOccupancyBP();
                List<CreditOccupancyDTO> dtoList = new List<CreditOccupancyDTO>();
                bp.CalcVariance(null, dtoCloned, operationType, dtoList, CreditCalcOpportunity.Post);
                bp.Save(dtoList, operationType);
            }

            if (CheckDistributionToTMS(saleOrderDTO)) {
                ((ITransportDistribution)ServiceFactory.getService()).Open(saleOrderDTO);
            }
        }


        public override void Close(SaleOrderDTO saleOrderDTO) {
            SaleOrderDTO oldSaleOrder = saleOrderDTO.GetDynamicFieldValue("__old_dto__") as SaleOrderDTO;
            if (oldSaleOrder == null) {
                oldSaleOrder = FindById(saleOrderDTO.ID);
            }
            if (oldSaleOrder.GetDynamicFieldValue(SCMEnum.IsNeedAudit) == null)
            {
                oldSaleOrder.SetDynamicFieldValue(SCMEnum.IsNeedAudit, IsSaleOrderNeedAudit);
            }
            if (saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit) == null)
            {
                saleOrderDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, IsSaleOrderNeedAudit);
            }
            SyncReferenceProperty(true, saleOrderDTO);
            if (saleOrderDTO.VoucherState.Id.Equals(VoucherState.Unaudit.Id))
            {
                BusinessException be = new BusinessException("SA03008");
                throw be;
            }
            if (saleOrderDTO.VoucherState.Id.Equals(VoucherState.Closed.Id))
            {
                BusinessException be = new BusinessException("UA_Common_Biz_Voucher_007");
                throw be;
            }

            SaleOrderDTO dtoCloned = (SaleOrderDTO)saleOrderDTO.CloneHead();
            IList<SaleOrderDetailDTO> saleorderDetail = new List<SaleOrderDetailDTO>();
            foreach (SaleOrderDetailDTO detail in saleOrderDTO.SaleOrderDetails)
            {
                if (!detail.IsClose)
                {
                    saleorderDetail.Add(detail);
                }
            }
            dtoCloned.SaleOrderDetails = saleorderDetail;
            CheckInstallmentPlanOnVoucherChanged(saleOrderDTO);

            base.Be.Close(saleOrderDTO);
            ((ICurrentStockContext)ServiceFactory.getService()).Close(dtoCloned);
            ((ISerialNumber)ServiceFactory.getService()).SaleOrderSNClose(dtoCloned);

            //信用关闭，批售订单关闭
            EnumItem operationType = SCMEnum.GetEnumValue("OperationType", "Close");
            CreditOccupancyBP bp = new CreditOccupancyBP();
            List<CreditOccupancyDTO> dtoList = new List<CreditOccupancyDTO>();
            bp.CalcVariance(null, oldSaleOrder, operationType, dtoList, CreditCalcOpportunity.Post);
            bp.Save(dtoList, operationType);

            if (CheckDistributionToTMS(saleOrderDTO)) {
                ((ITransportDistribution)ServiceFactory.getService()).Close(saleOrderDTO);
            }
        }

        private void SaveArapPayment(SaleOrderDTO saleOrderDTO) {
            if (saleOrderDTO.Subscriptions.Count > 0) {
                var prepayBe = ServiceFactory.getService()as IArapExtendPrepay;
                prepayBe.Save(saleOrderDTO);
            }
        }

        private void DeleteArapPayment(SaleOrderDTO saleOrderDTO) {
            var prepayBe = ServiceFactory.getService() as IArapExtendPrepay;
            prepayBe.Delete(saleOrderDTO);
        }

        private bool CannotDeleteUnaudit(SaleOrderDTO saleOrderDTO) {
            if (SCMOption.IsUseTransportDistribution) {
                if (saleOrderDTO.DistributionMode != null && saleOrderDTO.DistributionMode.Id == SCMEnum.DistributionMode.SelfDistribution.Id) {
                    return saleOrderDTO.SelfDistributionVoucherDisabled;
                }
            }
            return false;
        }

        /// <summary>
        /// 用于消息接口的订阅,不要移除?
        /// </summary>
        public IList FindListForMessage(string selectedFields, string whereOql) {
            return base.Be.FindList(selectedFields, whereOql);
        }

        public SaleOrderDTO FindByCode(string saleOrderCode) {
            string oql = string.Empty;
            if (saleOrderCode != null) {
                oql = "SaleOrderDTO.Code='" + saleOrderCode.Replace("'", "''") + "'";
            } else {
                oql = "SaleOrderDTO.Code='" + saleOrderCode + "'";
            }
            IList filteredVouchers = new ArrayList();
            filteredVouchers = FindList(oql);
            if (filteredVouchers.Count > 0) {
                SaleOrderDTO saleOrderDTO1 = filteredVouchers[0] as SaleOrderDTO;
                return saleOrderDTO1;
            } else
                return null;
        }
        public void FindByCode(string saleOrderCode, out object saleOrderId, out object saleOrderDetailId) {
            string oql = string.Empty;
            if (saleOrderCode != null) {
                oql = "[SaleOrder].Code='" + saleOrderCode.Replace("'", "''") + "'";
            } else {
                oql = "[SaleOrder].Code='" + saleOrderCode + "'";
            }
            IList filteredVouchers = new ArrayList();
            filteredVouchers = FindDetailList("[SaleOrderDetailDTO].Code,[SaleOrderDetailDTO].ID,[SaleOrderDetailDTO].saleOrder.ID", oql);
            if (filteredVouchers.Count > 0) {
                saleOrderId = (filteredVouchers[0] as SaleOrderDetailDTO).SaleOrder.ID;
                saleOrderDetailId = (filteredVouchers[0] as SaleOrderDetailDTO).ID;
            } else {
                saleOrderId = null;
                saleOrderDetailId = null;
            }
        }
        public SaleOrderTrackingParam FindByCode(SaleOrderTrackingParam sotp) {
            List<string> whereSql = new List<string>();
            if (sotp.Code != null) {
                whereSql.Add("[SaleOrder].Code='" + sotp.Code.Replace("'", "''") + "'");
            }
            if (sotp.IdmarketingOrgan != null) {
                whereSql.Add("[SaleOrder].IdmarketingOrgan='" + sotp.IdmarketingOrgan.ToString().Replace("'", "''") + "'");
            }
            IList filteredVouchers = new ArrayList();
            filteredVouchers = FindDetailList("[SaleOrderDetailDTO].Code,[SaleOrderDetailDTO].ID,[SaleOrderDetailDTO].saleOrder.ID", string.Join(" and ", whereSql.ToArray()));
            if (filteredVouchers.Count > 0) {
                sotp.ID = (filteredVouchers[0] as SaleOrderDetailDTO).SaleOrder.ID;
                sotp.DetailID = (filteredVouchers[0] as SaleOrderDetailDTO).ID;
            } else {
                sotp.ID = null;
                sotp.DetailID = null;
            }
            return sotp;
        }

        public UFTable FindTable(string whereOql) {
            var advanceSaleAuthSql = SCMAuthBP.GetWholeVoucherAuthSql(whereOql, "SA", "SA03");
            return base.Be.FindTable(string.Empty, advanceSaleAuthSql);
        }

        public override UFTable FindTable(string fields, string whereOql) {
            var advanceSaleAuthSql = SCMAuthBP.GetWholeVoucherAuthSql(whereOql, "SA", "SA03");
            return base.Be.FindTable(fields, advanceSaleAuthSql);
        }

        public override UFTable FindPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectFields, string aggregateField) {
            whereOql = ReplaceVoucherstateWhereOql(whereOql);
            whereOql = ReplaceWhereOql(whereOql);
            var advanceSaleAuthSql = SCMAuthBP.GetVoucherHeadAuthSql(whereOql, "SA", "SA03");
            return base.Be.FindPage(out totalCount, out totalPage, advanceSaleAuthSql, currentPage, pageSize, selectFields, aggregateField);
        }


        /// <summary>
        /// 为销售订单跟踪表查询订单表体数据,使用SaleOrderDetailDTO,而不是SaleOrder,所以不可以直接用FindDetail来查询
        /// </summary>
        public UFTable FindDetailTableForSaleOrderTrack(string fields, string whereOql) {
            EnumUtil.InitEnum();
            if (whereOql == string.Empty) {
                whereOql = " SaleOrderDetailDTO.SaleOrder.VoucherState.Id='189'";
            } else {
                whereOql = whereOql + " and SaleOrderDetailDTO.SaleOrder.VoucherState.Id='189'";
            }
            whereOql += " and SaleOrderDetailDTO.IsClose = 0";
            whereOql = whereOql + " and " + QuantityUtil.GenerateUnExecuteFinishedSql(typeof(SaleOrderDetailDTO), "ExecutedQuantity", "ExecutedQuantity2");

            return Be.FindDetailTable(fields, whereOql);
        }

        public UFTable FindDetailTableForSaleOrderTrack(string fields, string whereOql, string orderSql,bool isIncludeExecuteComplete,bool isNotShowVoucherDetail) {
            EnumUtil.InitEnum();
            if (whereOql == string.Empty) {
                whereOql = " SaleOrderDetailDTO.SaleOrder.VoucherState.Id='189'";
            } else {
                whereOql = whereOql + " and SaleOrderDetailDTO.SaleOrder.VoucherState.Id='189'";
            }
            whereOql += " and SaleOrderDetailDTO.IsClose = 0";
            if (!isIncludeExecuteComplete)
            {
                whereOql = whereOql + " and " + QuantityUtil.GenerateUnExecuteFinishedSql(typeof(SaleOrderDetailDTO), "ExecutedQuantity", "ExecutedQuantity2");

            }
            whereOql +=orderSql;
            if (isNotShowVoucherDetail)
            {
                var uftable= Be.FindDetailTable(fields, whereOql);
                RemoveRepeatDetailData(uftable);
                return uftable;
            }
            else
            {
                return Be.FindDetailTable(fields, whereOql);
            }
            
        }
        private void RemoveRepeatDetailData(UFTable detailTable)
        {
            List<string> saleOrderOrderCode = new List<string>();
            for (int i = detailTable.Count - 1; i >=0; i--)
            {
                DataRow Row = detailTable.DataTable.Rows[i];
                var OrderCode = Row["SaleOrder_Code"].ToString();
                if (saleOrderOrderCode.Contains(OrderCode))
                {
                    detailTable.DataTable.Rows.RemoveAt(i);
                }
                else
                {
                    saleOrderOrderCode.Add(OrderCode);
                    ClearDetailValue(Row);
                }
            }
        }
        private void ClearDetailValue(DataRow row)
        {
            for (int i = 0; i < row.Table.Columns.Count; i++)
            {
               var columnName= row.Table.Columns[i].ColumnName;
                if(columnName.Contains("SaleOrderDetailDTO")
                    ||columnName.Contains("Project")
                    ||columnName.Contains("Inventory")
                    ||columnName.Contains("Unit")
                    )
                {
                    row[columnName] = DBNull.Value;
                }
            }
        }
        public UFTable FindPageSelectField(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectFieldOql, string aggregateFields) {
            whereOql = SCMAuthBP.GetVoucherDetailAuthSql(whereOql, "SA", "SA03");
            whereOql = ReplaceVoucherstateWhereOql(whereOql);
            whereOql = ReplaceWhereOql(whereOql);
            selectFieldOql = selectFieldOql + ",SaleOrder.CreatedTime";
            return Be.FindDetailPageSelectField(out totalCount, out totalPage, whereOql, currentPage, pageSize, selectFieldOql, aggregateFields, new SaleOrderDetailDTO());
        }

        public override int FindCurrentIndex(SaleOrderDTO dto, string whereOql, out int totalCount) {
            whereOql = ReplaceWhereOql(whereOql);
            return base.Be.FindCurrentIndex(dto, whereOql, out totalCount);
        }

        public void UpdateBack(SaleOrderDTO saleOrderDTO) {
            base.Be.UpdateBack(saleOrderDTO);
        }
        public void UpdateBack(IList<SaleOrderDetailDTO> saleOrderDetails, VoucherTypeDTO voucherTypeDTO) {
            Dictionary<object, SaleOrderDTO> saleOrderDict = new Dictionary<object, SaleOrderDTO>();
            foreach (SaleOrderDetailDTO detail in saleOrderDetails)
            {
                Be.UpdateBackByPU(detail);
                if (!saleOrderDict.ContainsKey(detail.SaleOrder.ID) && detail.GetDynamicFieldValue("LockedTs") == null)
                {
                    saleOrderDict.Add(detail.SaleOrder.ID, detail.SaleOrder);
                    SCMDB.UpdateHeadTs("SA_SaleOrder", detail.SaleOrder.ID.ToString());
                }
            }
        }

        /// <summary>
        /// 销售云里的订单会走这个方法
        /// </summary>
        public void UpdateBack(IList<SaleOrderDetailDTO> saleOrderDetails)
        {
            var dict = ExecuteUpdateBack(saleOrderDetails);
            if (SCMOption.IsInstallmentPlanEnabled)
            {
                foreach (var pair in dict)
                {
                    if (new SaleOrderInstallmentPlanBP().HasInstallmentPlan(pair.Key.ToString()))
                    {
                        new SaleOrderInstallmentPlanBP().ResetDTO(FindByIdNoAuth(pair.Key));
                    }
                }
            }

        }

        public void UpdateBackNoInstallmentPlan(IList<SaleOrderDetailDTO> saleOrderDetails)
        {
            ExecuteUpdateBack(saleOrderDetails);
        }

        public void UpdateBack(DTO newDTO, DTO oldDTO, VoucherTypeDTO voucherTypeDTO, string operationType)
        {
            IList<DTO> dtoList = SaleOrderUpdateBackFactory.GetInstance(newDTO, voucherTypeDTO).GetUpdateBackInfo(newDTO, oldDTO, operationType);
            if (dtoList.Count == 0)
            {
                return;
            }

            if ((voucherTypeDTO as DTO).Code == "LM01")
            {
                UpdateBackByLMDelivery(dtoList);
                return;
            }

            if (dtoList[0] is SaleOrderDTO)
            {
                for (int i = 0; i < dtoList.Count; i++)
                {
                    this.UpdateBack(dtoList[i] as SaleOrderDTO);
                }
            }

            if (dtoList[0] is SaleOrderDetailDTO)
            {
                IList<SaleOrderDetailDTO> details = new List<SaleOrderDetailDTO>(dtoList.Count);
                for (int i = 0; i < dtoList.Count; i++)
                {
                    if ((newDTO != null && newDTO.GetDynamicFieldValue("LockedTs") != null) ||
                        (oldDTO != null && oldDTO.GetDynamicFieldValue("LockedTs") != null))
                    {
                        dtoList[i].SetDynamicFieldValue("LockedTs", "false");
                    }

                    details.Add(dtoList[i] as SaleOrderDetailDTO);
                }

                if ((voucherTypeDTO as DTO).ID.Equals(VoucherType.PurchaseOrder.ID) ||
                    ((DTO)voucherTypeDTO).ID.Equals(VoucherType.PurchaseRequisition.ID))
                {
                    this.UpdateBack(details, voucherTypeDTO);
                }
                else
                {
                    UpdateBackNoInstallmentPlan(details);
                }
            }
        }

        private void CheckVoucherDateForInstallmentPlan(SaleOrderDTO saleOrderDTO)
        {
            if (SCMOption.IsInstallmentPlanEnabled)
            {
                SaleOrderInstallmentPlanBP bp = new SaleOrderInstallmentPlanBP();
                var plans = bp.FindList(saleOrderDTO.ID);
                if (plans != null
                    && plans.Count > 0
                    && saleOrderDTO.VoucherDate > plans[0].ReceivingMaturity)
                {
                    throw new BusinessException("SA03078");
                }
            }
        }

        private void ValidDetailBOM(SaleOrderDTO saleOrderDTO)
        {
            if (saleOrderDTO != null && saleOrderDTO.SaleOrderDetails != null
                && saleOrderDTO.SaleOrderDetails.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("SELECT AA_Inventory.code");
                sb.AppendLine("FROM SA_SaleOrder_b");
                sb.AppendLine("    INNER JOIN AA_BOM");
                sb.AppendLine("        ON ISNULL(AA_BOM.id, 0) = ISNULL(SA_SaleOrder_b.idbom, 0)");
                sb.AppendLine("           AND ISNULL(AA_BOM.idinventory, 0) <> ISNULL(SA_SaleOrder_b.idinventory, 0)");
                sb.AppendLine("    INNER JOIN SA_SaleOrder");
                sb.AppendLine("        ON SA_SaleOrder.ID = SA_SaleOrder_b.idSaleOrderDTO");
                sb.AppendLine("    INNER JOIN AA_Inventory");
                sb.AppendLine("        ON SA_SaleOrder_b.idinventory = AA_Inventory.id");
                sb.AppendLine("WHERE SA_SaleOrder.code = N'" + (saleOrderDTO.Code ?? string.Empty).Replace("'", "''") + "'");

                UFTable table = DBSessionFactory.getDBSession().findTable(sb.ToString());
                if (table != null && table.Count > 0 && table.DataTable != null
                    && table.DataTable.Rows != null && table.DataTable.Rows.Count > 0)
                {
                    string invCodes = string.Empty;
                    foreach (DataRow dr in table.DataTable.Rows)
                    {
                        if (dr["code"] != null)
                        {
                            invCodes = string.Format("{0},{1}", invCodes, dr["code"]);
                        }
                    }
                    if (!string.IsNullOrEmpty(invCodes) && !string.IsNullOrEmpty(invCodes.Trim(", ".ToCharArray())))
                    {
                        throw new BusinessException("SA03DetailBomNotExistInBomDTO", invCodes.Trim(", ".ToCharArray()));
                    }

                }
            }
        }
    }
}
