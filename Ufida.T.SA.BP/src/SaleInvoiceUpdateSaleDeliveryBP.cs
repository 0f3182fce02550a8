/*
 * Writes sale invoice effects back onto the sale delivery lines they were drawn from, as the
 * delivery-specific case of a generic update-back base class. The overrides supply the property
 * names, source-line query, relation rows, exceed check and amount hooks for that base. The hooks
 * keep each delivery line's OrigInvoiceTaxAmount in step with its invoice lines' tax-inclusive
 * amounts. UpdateBack saves each touched delivery line once and re-sums the delivery headers. When
 * an account option is on, it also writes the invoice number onto the deliveries and passes them
 * to the receivable bookkeeping service.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Security.AccessControl;
using Ufida.T.UA.SA;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DataStruct.Entity;
using Ufida.T.SA.DTO;
using Ufida.T.SA.BE;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.BusiRulesBase;
using Ufida.T.EAP.Dal;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.ARAP.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SCM.DTO;

namespace Ufida.T.SA.BP
{
    public class SaleInvoiceUpdateSaleDeliveryBP : AbstractSaleInvoiceUpdateSourceBackBP<SaleDeliveryDTO, SaleDeliveryDetailDTO>
    {
        protected override string[] ExecuteExceedValidatePropertiess
        {
            get
            {
                return new string[] { "InvoiceQuantity", "CounteractQuntity" };
            }
        }

        /// <summary>
        /// Both arrays here are two entries long and are handed together to
        /// UpdateBackUtils.ExecuteExceedValidate. By position, InvoiceQuantity pairs with 1 and
        /// CounteractQuntity with -1, so keep them the same length and order.
        /// </summary>
        protected override int[] Flag
        {
            get
            {
                return new int[] { 1, -1 };
            }
        }

        protected override string ExecuteProperty
        {
            get
            {
                return "InvoiceQuantity";
            }
        }

        protected override IList GetSourceDetails(string whereOql)
        {
            //获取发货单绑定前的来源电子发票金额
            SaleDeliveryBP bpForSaleDelivery = new SaleDeliveryBP();
            // The delivery lines are loaded with their SaleDeliverySourceRelations child rows,
            // using the SourceRelationDetails field list. The dictionary keys are the names passed
            // to FindDetailList.
            string selectFields = SelectedFieldHelper.SA.UpdateBackSaleDeliverySelectedFieldByInvoice;
            string detailSelectFileds = SelectedFieldHelper.SA.UpdateBackSaleDeliverySelectedFieldByInvoiceSourceRelations;
            Dictionary<string, string> dctParm = new Dictionary<string, string>();
            dctParm.Add("whereOql", whereOql);
            dctParm.Add("SelectFields", selectFields);
            dctParm.Add("DetailPropStr", "SourceRelationDetails");
            dctParm.Add("SourceRelationDetails", detailSelectFileds);
            dctParm.Add("SourceRelationDetailsName", "SaleDeliverySourceRelations");
            IList detailList = bpForSaleDelivery.FindDetailList(dctParm);
            SaleDeliveryDetailDTO[] sourceVoucherDetails = new SaleDeliveryDetailDTO[detailList.Count];
            // Each element is cast with as, so an entry that is not a SaleDeliveryDetailDTO
            // becomes null in the array.
            for (int i = 0; i < detailList.Count; i++)
            {
                sourceVoucherDetails[i] = detailList[i] as SaleDeliveryDetailDTO;
            }
            // Syncing is skipped when the query finds no lines. The untyped list is returned
            // either way, and because as only yields references, it holds the very objects that
            // were synced.
            if (sourceVoucherDetails.Length > 0)
            {
                // 同步发货单单据明细中的来源电子发票金额
                bpForSaleDelivery.SyncDetailRefernceProperties(sourceVoucherDetails);
            }
           
            return detailList;
        }

        protected override UFDataTable GetIsLastDetailList(string isLastDetailListSql)
        {
            UFDataTable retUFDataTable = new UFDataTable();
            // A null or empty condition returns an empty table without querying, because the
            // condition is appended straight after where.
            if (isLastDetailListSql != null && isLastDetailListSql.Length > 0)
            {
                // Each delivery line referenced by the matching invoices gets an
                // otherVoucherCount. This counts the other invoices whose lines reference that
                // same delivery line with source type '104' or '6'. For example, a delivery line
                // used by the current invoice and one other gives 1; used by the current invoice
                // alone it gives 0.
                string sql = @"select distinct SaleInvoiceDetailDTO.sourceVoucherDetailId,
                        (select count(1) from SA_SaleInvoice inner join SA_SaleInvoice_b on SA_SaleInvoice.id = SA_SaleInvoice_b.idSaleInvoiceDTO
                         where SA_SaleInvoice_b.sourceVoucherDetailId = SaleDeliveryDetail.id and SA_SaleInvoice_b.idsourcevouchertype in('104','6')
                         and SA_SaleInvoice.id <> SaleInvoice.id  
                         ) as otherVoucherCount
                        from
                        SA_SaleInvoice  SaleInvoice
                        inner join 
                        SA_SaleInvoice_b SaleInvoiceDetailDTO
                        on SaleInvoice.id = SaleInvoiceDetailDTO.idSaleInvoiceDTO
                        inner join 
                        SA_SaleDelivery_b SaleDeliveryDetail
                        on SaleInvoiceDetailDTO.sourceVoucherDetailId = SaleDeliveryDetail.id and SaleInvoiceDetailDTO.idsourcevouchertype in('104','6') where " + isLastDetailListSql;
                retUFDataTable = DBSessionFactory.getDBSession().search(sql);
            }
            return retUFDataTable;
        }

        /// <summary>
        /// Only the inventory reference and its ID are copied from the invoice line to the delivery
        /// line.
        /// </summary>
        protected override void SyncSourceDetailReferenceProperties(SaleInvoiceDetailDTO currentVoucherDetail, SaleDeliveryDetailDTO sourceVoucherDetail)
        {
            sourceVoucherDetail.Inventory = currentVoucherDetail.Inventory;
            sourceVoucherDetail.Idinventory = currentVoucherDetail.Idinventory;
        }

        protected override void UpdateBack(SaleInvoiceDTO currentVoucher)
        {
            // The operation type comes from a dynamic field on the voucher; if that field reads
            // null, ToString throws here before anything is written.
            string updateOperateType = currentVoucher.GetDynamicFieldValue("__UpdateBackOperateType__").ToString();
            SaleDeliveryBP SaleDeliveryDTOBP = new SaleDeliveryBP();
            // dic makes sure each delivery line is saved once, even when several invoice lines
            // point at it. dicSyncSaleDelivery collects the distinct delivery header IDs whose
            // totals must be re-summed.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            Dictionary<string,object> dicSyncSaleDelivery = new Dictionary<string, object>();
            foreach (SaleInvoiceDetailDTO SaleInvoiceDetail in currentVoucher.SaleInvoiceDetails)
            {
                // Unchanged invoice lines are skipped, so only delivery lines behind changed
                // invoice lines are saved.
                if (SaleInvoiceDetail.Status != DTOStatus.Unchanged)
                {
                    var sourceDetailDTO = GetUpdateSourceDetail(SaleInvoiceDetail);
                    SaleDeliveryDetailDTO SaleDeliveryDetail = sourceDetailDTO;
                    if (SaleDeliveryDetail != null && !dic.ContainsKey(SaleDeliveryDetail.ID.ToString()))
                    {
                        if (!dicSyncSaleDelivery.ContainsKey(SaleDeliveryDetail.SaleDelivery.ID.ToString()))
                        {
                            dicSyncSaleDelivery.Add(SaleDeliveryDetail.SaleDelivery.ID.ToString(), null);
                        }
                        
                        dic.Add(SaleDeliveryDetail.ID.ToString(),null);
                        // The delivery line is marked Modified and saved through NewDTOPersister,
                        // once per distinct line ID.
                        SaleDeliveryDetail.Status = DTOStatus.Modified;
                        DTOPersister persiter = new NewDTOPersister();
                        persiter.Update(SaleDeliveryDetail);
                    }
                }
            }
            if (dicSyncSaleDelivery.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                // Header IDs are joined with commas into an IN list; for example, IDs 5 and 9 give
                // "5,9".
                var whereStr = string.Join(",", dicSyncSaleDelivery.Keys);
                if (string.IsNullOrEmpty(whereStr))
                {
                    return;
                }
                string saleInvoiceNo = currentVoucher.SaleInvoiceNo;
                var parameters = new SqlParameter[] { };
                //同步主表的含税金额
                sb.AppendLine(@"UPDATE SA_SaleDelivery set ts = SA_SaleDelivery.OrigTS, OrigInvoiceTaxAmount=(select SUM(isnull(SA_SaleDelivery_b.OrigInvoiceTaxAmount,0)) from SA_SaleDelivery_b where idSaleDeliveryDTO=SA_SaleDelivery.id)
                                                        from SA_SaleDelivery where SA_SaleDelivery.id in (" + whereStr + ")");
                SCMLog.WriteLog("WriteBack", false, "82");
                var dbSession = DBSessionFactory.getDBSession();

                if (sb.ToString()!=string.Empty)
                {
                    dbSession.executeNonQuery(sb.ToString());
                }

                //回写发货单的发票号
                AccInformationDTO accInfo = (ServiceFactory.getService() as IAccountOptionService).GetAccountInfo("PU", "UseUpdateBackSaleInvoiceNo");
                // Invoice numbers are written back only when the PU account option
                // UseUpdateBackSaleInvoiceNo exists and its value is "1"; otherwise the method
                // ends after the header totals.
                if (accInfo != null && accInfo.Value.ToString() == "1")
                {
                    string sql = string.Empty;
                    Dictionary<string, object> dicSaleDeliveryIds = new Dictionary<string, object>();
                    // On delete, only deliveries whose number equals this invoice's number and is
                    // flagged as taken from an invoice are cleared. An empty invoice number skips
                    // the clearing.
                    if (updateOperateType.ToLower() == "delete")
                    {
                        if (!string.IsNullOrEmpty(saleInvoiceNo))
                        {
                            sql = @" SELECT id FROM dbo.SA_SaleDelivery 
                            where id in(" + whereStr + @") 
                            AND SaleInvoiceNo = @oldSaleInvoiceNo
                            AND isSaleInvoiceNoFromSaleInvoice = 1 ";
                            parameters = new SqlParameter[] { new SqlParameter("@oldSaleInvoiceNo", saleInvoiceNo) };
                            UFDataTable deliveryTable = dbSession.Search(sql, parameters);
                            if (deliveryTable != null && deliveryTable.Count > 0)
                            {
                                foreach (UFDataRow row in deliveryTable.getRowsArray())
                                {
                                    if (!dicSaleDeliveryIds.ContainsKey(row["id"].ToString()))
                                    {
                                        dicSaleDeliveryIds.Add(row["id"].ToString(), null);
                                    }
                                }
                                var ids = string.Join(",", dicSaleDeliveryIds.Keys);
                                // sb still holds the header-total UPDATE, so executing it here
                                // runs that statement again together with the clearing statement.
                                sb.AppendLine("update SA_SaleDelivery set SaleInvoiceNo = '',isSaleInvoiceNoFromSaleInvoice=0 where  SA_SaleDelivery.id in (" + ids + ")");
                                dbSession.executeNonQuery(sb.ToString());
                            }
                        }
                    }
                    else
                    {
                        // For other operations, the number goes onto deliveries that either
                        // already take it from an invoice or have none. A number on a delivery
                        // whose flag is 0 is left alone.
                        sql = @" SELECT id FROM dbo.SA_SaleDelivery 
                            where id in(" + whereStr + @") 
                            AND (isSaleInvoiceNoFromSaleInvoice = 1 or isnull(SaleInvoiceNo,'')='')";
                        UFDataTable deliveryTable = dbSession.search(sql);
                        if (deliveryTable != null && deliveryTable.Count > 0)
                        {
                            foreach (UFDataRow row in deliveryTable.getRowsArray())
                            {
                                if (!dicSaleDeliveryIds.ContainsKey(row["id"].ToString()))
                                {
                                    dicSaleDeliveryIds.Add(row["id"].ToString(), null);
                                }
                            }
                            var ids = string.Join(",", dicSaleDeliveryIds.Keys);
                            sql = @"
                        UPDATE SA_SaleDelivery 
                        SET SaleInvoiceNo = @updateFieldSaleInvoiceNo,
                            isSaleInvoiceNoFromSaleInvoice = @updateFieldIsSaleInvoiceNoFromSaleInvoice
                        WHERE id in (" + ids + ")";
                            // A null invoice number is stored as an empty string. The flag is set
                            // to 1, which is what the delete branch looks for when clearing.
                            parameters = new SqlParameter[]
                            {
                                new SqlParameter("@updateFieldSaleInvoiceNo", saleInvoiceNo ?? ""),
                                new SqlParameter("@updateFieldIsSaleInvoiceNoFromSaleInvoice", "1")
                            };
                            dbSession.executeNonQuery(sql, parameters);
                        }
                    }
                    // Each delivery whose number was set or cleared is reloaded by ID and passed
                    // to the receivable bookkeeping service's Modify.
                    foreach (string saleDeliveryId in dicSaleDeliveryIds.Keys)
                    {
                        SaleDeliveryDTO saleDelivery = SaleDeliveryDTOBP.FindByIdNoAuth(saleDeliveryId);
                        (ServiceFactory.getService() as IArapExtendBookkeeping).Modify(saleDelivery);
                    }
                }
            }
        }

        protected override void CreateSourceRelation(SaleInvoiceDetailDTO currentVoucherDetail, SaleDeliveryDetailDTO sourceVoucherDetail)
        {
            // Unchanged invoice lines get no new relation rows.
            if (currentVoucherDetail.Status == DTOStatus.Unchanged)
            {
                return;
            }
            IList relationTableList = Ufida.T.UA.SA.UpdateBackUtils.SetSourceRelation(currentVoucherDetail, sourceVoucherDetail, typeof(SaleInvoiceSourceRelationDTO));
            // Each row from UpdateBackUtils.SetSourceRelation is linked to the invoice header ID
            // and this invoice line, marked New, and added to the line's relation collection.
            foreach (SaleInvoiceSourceRelationDTO relationTable in relationTableList)
            {
                relationTable.VoucherId = currentVoucherDetail.IdsaleInvoiceDTO;
                relationTable.SaleInvoiceDetail = currentVoucherDetail;
                relationTable.IdsaleInvoiceDetailDTO = currentVoucherDetail.ID;
                relationTable.Status = DTOStatus.New;
                currentVoucherDetail.SaleInvoiceSourceRelations.Add(relationTable);
            }
        }

        protected override bool ExecuteExceedValidate(SaleDeliveryDetailDTO sourceVoucherDetail)
        {
            // When SaleOption.IsAmountBySaleDelivery() holds, the exceed check is skipped and the
            // line always passes.
            if (SaleOption.IsAmountBySaleDelivery())
            {
                return true;
            }
            return Ufida.T.UA.SA.UpdateBackUtils.ExecuteExceedValidate(sourceVoucherDetail, Flag, ExecuteExceedValidatePropertiess);
        }
        /// <summary>
        /// 销售发票生成时置源单据的来源电子发票金额
        /// </summary>
        /// <param name="sourceVoucherDetail"></param>
        /// <param name="currentVoucherDetail"></param>
        protected override void AfterUpdateBackOnCreate(SaleDeliveryDetailDTO sourceVoucherDetail, SaleInvoiceDetailDTO currentVoucherDetail)
        {
            base.AfterUpdateBackOnCreate(sourceVoucherDetail, currentVoucherDetail);
            //发货单明细.来源电子发票金额+=当前发票明细. 含税金额
            sourceVoucherDetail.OrigInvoiceTaxAmount = sourceVoucherDetail.OrigInvoiceTaxAmount.GetValueOrDefault() + currentVoucherDetail.OrigTaxAmount.GetValueOrDefault();
        }
        protected override void AfterUpdateBackOnDelete(SaleDeliveryDetailDTO sourceVoucherDetail, SaleInvoiceDetailDTO currentVoucherDetail)
        {
            base.AfterUpdateBackOnDelete(sourceVoucherDetail, currentVoucherDetail);
            // Reverses the create hook: 420 less an invoice line of 120 gives 300, with nulls
            // again counted as 0.
            sourceVoucherDetail.OrigInvoiceTaxAmount = sourceVoucherDetail.OrigInvoiceTaxAmount.GetValueOrDefault() - currentVoucherDetail.OrigTaxAmount.GetValueOrDefault();
        }
        protected override void AfterUpdateBackOnUpdate(SaleDeliveryDetailDTO sourceVoucherDetail, SaleInvoiceDetailDTO currentVoucherDetail, SaleInvoiceDetailDTO oldVoucherDetail)
        {
            base.AfterUpdateBackOnUpdate(sourceVoucherDetail, currentVoucherDetail, oldVoucherDetail);
            //发货单明细.来源电子发票金额 -=旧发票明细.含税金额 ；发货单明细.来源电子发票金额 +=新发票明细.含税金额 
            sourceVoucherDetail.OrigInvoiceTaxAmount = sourceVoucherDetail.OrigInvoiceTaxAmount.GetValueOrDefault()  - oldVoucherDetail.OrigTaxAmount.GetValueOrDefault() + currentVoucherDetail.OrigTaxAmount.GetValueOrDefault();
        }
    }
}
