/*
 * Stocks out a sale delivery note by splitting its open lines into batches: lines whose inventory
 * has IsCostCardSendOut set go through a production order and then a sale dispatch, and the other
 * lines get a sale dispatch directly. Each batch runs in its own user-controlled transaction,
 * committed or rolled back through ServiceMethodResvol. Failure texts from GetException are
 * collected with row labels into the header's FailSaleOutReason. The header is then saved against
 * a timestamp re-read from the database, and inventory costs are recalculated. CancelSaleOut
 * undoes the generated vouchers and resets the header, and the two plan methods look up query plan
 * IDs for the delivery list by user and plan flags.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Aop.Util;
using Ufida.T.EAP.Domains;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.QueryExt.Cond;
using Ufida.T.Core.Enums;
using Ufida.T.Core.Calculator;
using Ufida.T.Core.Pipeline;
using Ufida.T.Core.BillService;
using Ufida.T.Core;
using System.Collections;
using Ufida.T.SA.BE;
using System.Data;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.BAP.Base;
using Ufida.T.Core.BillService.BE;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.DataStruct.Metadata;
using Ufida.T.Core.PropertyObserve;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.EAP.Logging;
using System.Reflection;
using System.Data.SqlClient;
using Ufida.T.EAP.QueryExt.Cond.Operator;
using Ufida.T.SA.Interface;
using Ufida.T.ST.Interface;
using Ufida.T.EAP.UUIDGen;
using Ufida.T.Core.Pipeline.BizPipeline.BizPipeline;
using Ufida.T.Core.Pipeline.BE;
using Ufida.T.ST.DTO;
using Ufida.T.Core.Pipeline.Configuration;
using System.Linq;
using Ufida.T.EAP.Privilege.Cond;
using Ufida.T.CS.DTO;
using Ufida.T.AA.DTO;
using Ufida.T.UA.SA;
using System.Data.SqlTypes;
using Ufida.T.CS.Interface;
using Ufida.T.PU.DTO;
using Ufida.T.EAP.Interface.BizLogger;
using Ufida.T.MP.Interface;



namespace Ufida.T.SA.BP
{
    /// <summary>
    /// 供美团调用的销售发货单业务处理
    /// </summary>
    public class SaleDeliveryForCyvaRia
    {
        /// <summary>
        /// Shared by every method here. It logs each caught exception as a warning under the logger
        /// name CreateByCyvaRia.
        /// </summary>
        public ILog log = LogManager.GetLogger("CreateByCyvaRia");
        /// <summary>
        /// 确认出库，供美团购物车进入调用，可以有结构保障且成本金额得到计算
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool ConfirmSaleOut(object ID)
        {
            // Returns true when every batch stocked out, or when there was nothing left to ship
            // and the header already shows stocked out. Any batch failure makes it return false,
            // even though the successful batches stay committed and SaleOutDate is saved. If the
            // header save itself fails, the stored IsSaleOut state decides the result. A costing
            // failure is logged and has no effect on the result.
            IManufactureOrder mpservice = ServiceFactory.getService() as IManufactureOrder;
            SaleDeliveryBP sdBp = new SaleDeliveryBP();
            // The note is loaded once. Both split methods read its detail lines, and this same
            // header object is later filled with the outcome and saved.
            SaleDeliveryDTO dto = sdBp.FindByIdNoAuth(ID);
            //需要生产物料出库的物料集合
            IList<SaleDeliveryDTO> allsdList = GetMPSaleDelivery(dto);
            //直接出库的物料集合
            IList<SaleDeliveryDTO> directsdList = GetSaleOutSaleDelivery(dto);
            ISaleDispatch service = ServiceFactory.getService() as ISaleDispatch;
            //失败的原因
            StringBuilder sbFailReason = new StringBuilder();
            // Set once any batch commits. Later it decides whether SaleOutDate is looked up and
            // set.
            bool hasStockedOut = false;
            //同时走生产订单和出库单
            foreach (SaleDeliveryDTO sa in allsdList)
            {
                // Holds the row labels of this batch for failure messages. For example, details
                // with Codes "0" and "2" give "1,2+1", that is "1,3".
                StringBuilder sbRow = new StringBuilder();
                try
                {
                    // Counts details so that no comma follows the last one. Three details give
                    // "a,b,c".
                    int currow = 0;
                    foreach (SaleDeliveryDetailDTO detail in sa.SaleDeliveryDetails)
                    {
                        int itemCode = -1;
                        int.TryParse(detail.Code, out itemCode);
                        // Row labels are the parsed detail Code plus one, so Code "0" is shown as
                        // row 1. A Code that does not parse leaves itemCode at 0 and is shown as
                        // 1.
                        sbRow.Append((itemCode + 1).ToString());
                        if (currow != sa.SaleDeliveryDetails.Count - 1)
                        {
                            sbRow.Append(",");
                        }
                        currow++;
                    }

                    //生成生产订单
                    try
                    {
                        // Creates the production side for the whole batch in one call. Its
                        // failures are classified below by ErrorCode so that the message names the
                        // voucher that failed.
                        mpservice.AutoCreate(sa);
                    }
                    catch (Exception ex)
                    {
                        //辨别异常类注册了异常信息
                        string breek;
                        if (ex is BusinessException)
                        {
                            // The ErrorCode tells which generated voucher failed. The readable
                            // cause is in the inner exception for material dispatch and product
                            // receipt, but in the exception itself for everything else.
                            if ((ex as BusinessException).ErrorCode == "MaterialDispatchException")
                            {
                                //材料出库
                                Exception exIn = ex.InnerException;
                                breek = "(材料出库单):" + GetException(exIn);
                            }
                            else if ((ex as BusinessException).ErrorCode == "ProductReceiveException")
                            {
                                //产成品入库
                                Exception exIn = ex.InnerException;
                                breek = "(产成品入库单):" + GetException(exIn);
                            }
                            else
                            {
                                //销售出库
                                breek = "(销货单):" + GetException(ex);

                            }
                        }
                        else
                        {
                            breek = "(销货单):" + GetException(ex);
                        }
                        // The original exception is logged with the composed text, while only the
                        // text goes into the reason.
                        log.Warn(breek, ex);
                        sbFailReason.Append(breek);
                        sbFailReason.Append(" 第");
                        sbFailReason.Append(sbRow);
                        sbFailReason.Append("行出库失败");

                        // The production order is rolled back and the sale dispatch for this batch
                        // is skipped, so a batch never gets a dispatch without its production
                        // order.
                        ServiceMethodResvol.UserCtrlRollBackTrans();
                        continue;
                    }


                    //生成销售出库
                    IList<SaleDeliveryDTO> sdList = new List<SaleDeliveryDTO>();
                    // The dispatch service takes a list, so the single batch is wrapped. Each
                    // batch gets its own call and its own commit or rollback.
                    sdList.Add(sa);
                    try
                    {
                        service.GenerateSaleDispatchFromSaleDeliveryForCyvaRia(sdList, null);

                    }
                    catch (Exception ex)
                    {
                        string breek = GetException(ex);
                        log.Warn(breek, ex);
                        sbFailReason.Append(breek);
                        sbFailReason.Append(" 第");
                        sbFailReason.Append(sbRow);
                        sbFailReason.Append("行出库失败");
                        // No commit has happened since AutoCreate, so this rollback covers both
                        // steps of the batch.
                        ServiceMethodResvol.UserCtrlRollBackTrans();
                        continue;
                    }
                    //走到这里才表示成功了
                    ServiceMethodResvol.UserCtrlCommitTrans();
                    hasStockedOut = true;

                }
                catch (Exception ex)
                {
                    // Catches failures outside the two inner blocks, such as while building row
                    // labels. They are reported in the same "第…行出库失败" form.
                    log.Warn(ex.Message, ex);
                    string breek = GetException(ex);
                    sbFailReason.Append(breek);
                    sbFailReason.Append(" 第");
                    sbFailReason.Append(sbRow);
                    sbFailReason.Append("行出库失败");
                    ServiceMethodResvol.UserCtrlRollBackTrans();
                    continue;

                }
            }
            //直接出库的
            foreach (SaleDeliveryDTO da in directsdList)
            {
                StringBuilder sbRow = new StringBuilder();
                try
                {
                    int currow = 0;
                    //子表拼接信息
                    foreach (SaleDeliveryDetailDTO detail in da.SaleDeliveryDetails)
                    {
                        int itemCode = -1;
                        int.TryParse(detail.Code, out itemCode);
                        // Same row labelling as for production batches: the parsed Code plus one,
                        // with 0 used when the Code does not parse.
                        sbRow.Append((itemCode + 1).ToString());
                        if (currow != da.SaleDeliveryDetails.Count - 1)
                        {
                            sbRow.Append(",");
                        }
                        currow++;
                    }
                    //生成销售出库
                    IList<SaleDeliveryDTO> sdList = new List<SaleDeliveryDTO>();
                    sdList.Add(da);
                    // Direct batches skip the production order. One dispatch call and one
                    // transaction are made per batch.
                    service.GenerateSaleDispatchFromSaleDeliveryForCyvaRia(sdList, null);
                    ServiceMethodResvol.UserCtrlCommitTrans();
                    hasStockedOut = true;

                }
                catch (Exception ex)
                {
                    string breek = GetException(ex);
                    log.Warn(breek, ex);
                    sbFailReason.Append(breek);
                    sbFailReason.Append(" 第");
                    sbFailReason.Append(sbRow);
                    sbFailReason.Append("行出库失败");
                    // Only failures of direct batches end with a newline. Production-batch reasons
                    // run on into the next one with no separator.
                    sbFailReason.Append("\n");
                    ServiceMethodResvol.UserCtrlRollBackTrans();
                    continue;

                }
            }
            //出库状态
            DBSession dbSession = DBSessionFactory.getDBSession();
            // Used for every header save in this method.
            NewDTOPersister persister = new NewDTOPersister();
            dto.FailSaleOutReason = sbFailReason.ToString();
            //获取当前时间戳
            string tssql = "select CONVERT(varchar(100),ts,2) from SA_SaleDelivery where id=" + dto.ID?.ToString();
            // The ts is re-read after the batch commits, formatted with CONVERT style 2, so that
            // the header update is made against the row as it is now.
            dto.Ts = dbSession.executeScalar(tssql).ToString();

            // The stored reason is cut to its first 600 characters, so later failures can be lost
            // when many batches fail.
            if (dto.FailSaleOutReason.Length > 600)
            {
                dto.FailSaleOutReason = dto.FailSaleOutReason.Remove(600);
            }
            // If neither list has a batch, nothing was left to ship. That counts as success only
            // if the header is already marked stocked out; otherwise a fixed reason is saved and
            // false is returned.
            if (directsdList.Count == 0 && allsdList.Count == 0)
            {
                if (dto.IsSaleOut != null && dto.IsSaleOut.Code == VoucherOutStockState.StockOuted.Code)
                {
                    hasStockedOut = true;
                    dto.FailSaleOutReason = string.Empty;
                }
                else
                {
                    hasStockedOut = false;
                    dto.FailSaleOutReason = "明细没有可以出库的数据";
                }
                // Even this early exit saves the header, so the fixed reason or the cleared reason
                // is stored.
                persister.Update(dto);
                return hasStockedOut;
            }
            // Source voucher type 104 restricts this to stock records generated from this delivery
            // note. The earliest voucher date becomes the stock-out date; with no such record it
            // stays DateTime.MinValue.
            tssql = "select min(voucherDate) from ST_RDRecord where idsourcevouchertype=104 and sourceVoucherId=" + dto.ID.ToString();
            if (hasStockedOut)
            {//有成功的，要设置成功出库过
                DateTime saleOutDate = System.DateTime.MinValue;
                object earliestVoucherDate = dbSession.executeScalar(tssql);
                if (earliestVoucherDate != null && earliestVoucherDate != DBNull.Value)
                {
                    saleOutDate = Convert.ToDateTime(earliestVoucherDate);
                }
                // Set only when some batch committed. Otherwise the DTO keeps the value it was
                // loaded with.
                dto.SaleOutDate = saleOutDate;
            }
            try
            {
                // The header is committed before costing, so a costing failure rolls back only the
                // cost recalculation and still leaves the stock-out status saved.
                persister.Update(dto);
                ServiceMethodResvol.UserCtrlCommitTrans();
                try
                {
                    //同时更新价格
                    (ServiceFactory.getService() as IInventoryCosting).CalcCostBySaleDeliveryID(dto.ID);
                    // Costing runs in its own transaction after the header commit.
                    ServiceMethodResvol.UserCtrlCommitTrans();
                }
                catch (Exception ex)
                {
                    log.Warn(ex.Message, ex);
                    ServiceMethodResvol.UserCtrlRollBackTrans();
                }
            }
            catch (Exception ex)
            {
                log.Warn(ex.Message, ex);
                // The header save failed. The rollback leaves the state written by the batch
                // commits in place.
                ServiceMethodResvol.UserCtrlRollBackTrans();
                //会自动删除时间戳值,需先还原
                dto = sdBp.FindByIdNoAuth(ID);
                // The result then depends on the stock-out state stored on the reloaded header,
                // not on the batch outcomes collected here.
                if (dto.IsSaleOut != null && dto.IsSaleOut.Code == VoucherOutStockState.StockOuted.Code)
                {
                    return true;
                }
                return false;
            }
            // An empty reason means no batch logged a failure.
            if (String.IsNullOrEmpty(sbFailReason.ToString()))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// 得到可以出库的IDList
        /// </summary>
        /// <returns></returns>
        public IList<string> GetCanSaleOutIDs(string[] ids)
        {
            // Returns every delivery note with voucher state 181 that is not yet stocked out. The
            // ids argument plays no part in the query.
            string sql = @" select id from SA_SaleDelivery where voucherState = '181'
                            and isSaleOut = " + VoucherOutStockState.UnStockOut.Id;
            // Each row's id is returned as a string in table order.
            DataTable objDr = DBSessionFactory.getDBSession().findDataTable(sql);

            IList<string> canSaleOutIDs = new List<string>();
            // A null or empty table gives an empty list, never null.
            if (objDr != null && objDr.Rows.Count > 0)
            {
                foreach (DataRow dr in objDr.Rows)
                {
                    canSaleOutIDs.Add(dr["id"].ToString());
                }
            }

            return canSaleOutIDs;
        }

        /// <summary>
        /// 取消出库
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string CancelSaleOut(object ID)
        {
            // Returns an empty string on success. Otherwise it returns a readable message, and the
            // transaction has then been rolled back.
            string message = String.Empty;

            try
            {
                SaleDeliveryDTO dto = (new SaleDeliveryBP()).FindByIdNoAuth(ID);
                ISaleDispatch IbatchInfo = ServiceFactory.getService() as ISaleDispatch;
                IList<SaleDeliveryDTO> dtolist = new List<SaleDeliveryDTO>();
                dtolist.Add(dto);
                // The dispatch vouchers of the note are deleted first, then AutoDelete removes the
                // production side. Both are committed together at the end or rolled back together
                // on any exception.
                IbatchInfo.BatchDeleteSaleDispatchVoucher(dtolist);
                //直接出库和MP发货单的要统一回滚
                IManufactureOrder publicService = ServiceFactory.getService() as IManufactureOrder;
                publicService.AutoDelete(dto);

                DBSession dbSession = DBSessionFactory.getDBSession();
                // Reset to MinValue, the same value ConfirmSaleOut stores when no stock record is
                // found.
                dto.SaleOutDate = DateTime.MinValue;
                dto.FailSaleOutReason = string.Empty;

                NewDTOPersister persister = new NewDTOPersister();
                // Costs and gross profit are cleared only on lines whose inventory has
                // IsCostCardSendOut set, which are the production-order lines. Direct lines keep
                // their values.
                string sqlDelNotNum = @"update SA_SaleDelivery_b set LatestCost=null, SingleInvGrossProfit = null,
GrossProfit = null, GrossProfitRate = null where  idSaleDeliveryDTO = " + dto.ID.ToString() +
                                    " and  idinventory in (select id from AA_Inventory where  IsCostCardSendOut = 1)";
                // Runs inside the same transaction as the deletions, so a later failure rolls it
                // back as well.
                dbSession.executeNonQuery(sqlDelNotNum);
                //获取时间戳
                string tssql = "select CONVERT(varchar(100),ts,2) from SA_SaleDelivery where id=" + dto.ID?.ToString();
                // The ts is read after the deletions and the line update above, so that the header
                // save is made against the current row state.
                dto.Ts = dbSession.executeScalar(tssql).ToString();
                persister.Update(dto);

                //成功也要提交事务
                ServiceMethodResvol.UserCtrlCommitTrans();

                return message;
            }
            catch (Exception ex)
            {
                //出现异常回滚事务
                ServiceMethodResvol.UserCtrlRollBackTrans();
                //获取错误提示信息
                if (ex is PlatformException
                    && (ex as PlatformException).ErrorCode == "DTOManage1005")
                {
                    // Same text that GetException gives for this code when it is wrapped in a
                    // TargetInvocationException.
                    message = "记录已修改或者已删除，请刷新后重试";
                    return message;
                }
                else
                {
                    // Other failures are turned into text by the shared GetException rules.
                    message = GetException(ex);
                }
            }

            return message;
        }


        /// <summary>
        /// 获取美团的销售发货单，需要生产订单出库的（将一个发货单分拆成多份按分拆数量提供出库）
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private IList<SaleDeliveryDTO> GetMPSaleDelivery(SaleDeliveryDTO dto)
        {
            //分拆的个数
            int splitCount = 0;
            // Collects header clones, each holding one batch of flagged lines. It is empty when no
            // open flagged line exists.
            IList<SaleDeliveryDTO> ListDTO = new List<SaleDeliveryDTO>();

            // The same option is read by GetSaleOutSaleDelivery, so both lists use the same batch
            // size.
            string value = SCMOption.GetAccValue("SA", "SplitSaleDeliveryCount");
            if (!String.IsNullOrEmpty(value))
            {
                // A value that is not a number throws here. A negative value makes count >=
                // splitCount true on every row, so each matching line becomes its own batch.
                splitCount = Convert.ToInt32(value);
            }
            else
            {
                // With no option value, the batch size is the full line count, so all eligible
                // lines form one batch.
                splitCount = dto.SaleDeliveryDetails.Count;
            }

            // A value of 0 also falls back to the full line count.
            if (splitCount == 0)
            {
                splitCount = dto.SaleDeliveryDetails.Count;
            }
            int count = 0;
            //创建拆分后的对象
            SaleDeliveryDTO model = dto.CloneHead();
            int nowrow = 0;
            foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
            {
                nowrow++;
                //已出库的不要
                if (detail.IsSaleOut != null && detail.IsSaleOut.Code == VoucherOutStockState.StockOuted.Code)
                {
                    continue;
                }
                // Lines with a distribution quantity are left out of production batches, but the
                // direct list does not check this field.
                if (detail.DistributionQuantity > 0)
                {
                    continue;
                }

                // Only flagged lines enter production batches. Because the direct list takes only
                // unflagged lines, the two lists never share a line.
                if (detail.Inventory.IsCostCardSendOut)
                {
                    model.SaleDeliveryDetails.Add(detail);

                    count++;
                }

                //拆分成功
                if (count >= splitCount)
                {
                    // A batch is added only if it holds lines. A fresh clone starts the next
                    // batch.
                    if (model.SaleDeliveryDetails.Count > 0)
                    {
                        ListDTO.Add(model);

                    }
                    model = dto.CloneHead();
                    count = 0;
                }
                else if (nowrow == dto.SaleDeliveryDetails.Count)
                {
                    if (model.SaleDeliveryDetails.Count > 0)
                    {
                        ListDTO.Add(model);
                    }
                    model = dto.CloneHead();
                    count = 0;
                }
            }

            //拆分后的数组里面不包含这个数据，那么需要一次这个数据的Add了
            if (!ListDTO.Contains(model) && model.SaleDeliveryDetails.Count > 0)
            {
                // Needed when the last row was skipped by one of the continue statements. The
                // flush above is then never reached, and the lines gathered so far would be lost
                // without this.
                ListDTO.Add(model);
            }

            return ListDTO;
        }

        /// <summary>
        /// 获取美团需要直接出库的销售发货单，不需要生产订单出库的（将一个发货单分拆成多份按分拆数量提供出库）
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private IList<SaleDeliveryDTO> GetSaleOutSaleDelivery(SaleDeliveryDTO dto)
        {
            //分拆的个数
            int splitCount = 0;
            // Mirrors GetMPSaleDelivery but gathers lines without the flag. A flagged line with a
            // distribution quantity fits neither list, so it is never stocked out here.
            IList<SaleDeliveryDTO> ListDTO = new List<SaleDeliveryDTO>();

            string value = SCMOption.GetAccValue("SA", "SplitSaleDeliveryCount");
            if (!String.IsNullOrEmpty(value))
            {
                // Same parsing rules as in GetMPSaleDelivery. A non-numeric value throws, and 0
                // falls back to the line count.
                splitCount = Convert.ToInt32(value);
            }
            else
            {
                splitCount = dto.SaleDeliveryDetails.Count;
            }

            if (splitCount == 0)
            {
                splitCount = dto.SaleDeliveryDetails.Count;
            }

            int count = 0;
            //创建拆分后的对象
            SaleDeliveryDTO model = dto.CloneHead();
            int nowrow = 0;
            // Batching works as in GetMPSaleDelivery: count only grows on unflagged open lines,
            // and stocked-out rows are skipped before the checks.
            foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
            {
                nowrow++;
                //已出库的不要
                if (detail.IsSaleOut != null && detail.IsSaleOut.Code == VoucherOutStockState.StockOuted.Code)
                {
                    continue;
                }

                // Lines without the flag go straight to a sale dispatch, with no production order.
                if (!detail.Inventory.IsCostCardSendOut)
                {
                    model.SaleDeliveryDetails.Add(detail);
                    count++;
                }

                //拆分成功
                if (count >= splitCount)
                {
                    if (model.SaleDeliveryDetails.Count > 0)
                    {
                        ListDTO.Add(model);

                    }
                    model = dto.CloneHead();
                    count = 0;
                }
                else if (nowrow == dto.SaleDeliveryDetails.Count)
                {
                    if (model.SaleDeliveryDetails.Count > 0)
                    {
                        ListDTO.Add(model);
                    }
                    model = dto.CloneHead();
                    count = 0;
                }
            }
            // Keeps the lines gathered before a skipped last row, as in GetMPSaleDelivery.
            if (!ListDTO.Contains(model) && model.SaleDeliveryDetails.Count > 0)
            {
                ListDTO.Add(model);
            }

            return ListDTO;
        }


        /// <summary>
        /// 一套异常处理
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public string GetException(Exception ex)
        {
            // One level of reflection wrapping is removed. The inner exception is logged and
            // turned into text by the rules below.
            if (ex is System.Reflection.TargetInvocationException)
            {
                Exception innerEx = ex.InnerException;
                // With no inner exception, the checks below run on the wrapper itself, which is
                // not a BusinessException, so its own Message is returned.
                if (innerEx != null)
                {
                    log.Warn(innerEx.Message, innerEx);
                    if (innerEx is PlatformException
                    && (innerEx as PlatformException).ErrorCode == "DTOManage1005")
                    {
                        return "记录已修改或者已删除，请刷新后重试";
                    }
                    else if (innerEx is BusinessException)
                    {

                        // Business errors are shown with the text that ResourceHelper11 gives for
                        // the exception, not with the raw Message.
                        return ResourceHelper11.GetResourceValue(innerEx as BusinessException);
                    }
                    else
                    {
                        return innerEx.Message;
                    }
                }
            }
            if (ex is BusinessException)
            {

                // The text comes from the same resource lookup as for wrapped business errors.
                string innerStr = ResourceHelper11.GetResourceValue(ex as BusinessException);
                // For ST9001020 the exclamation marks are stripped and a hint is appended, so the
                // message then points at the option for generating batch numbers automatically.
                if ((ex as BusinessException).ErrorCode == "ST9001020")
                {
                    innerStr = innerStr.Replace("!", "");
                    innerStr = innerStr + "或者勾选批号自动生成选项！";
                }
                return innerStr;
            }
            else
            {
                // Any other exception returns its Message as is.
                return ex.Message;
            }
        }


        /// <summary>
        /// 获取特殊的方案（门店日结的方案）,没有私有的就只要公共的
        /// </summary>
        /// <returns></returns>
        public string GetCyvariaSearchPlanId()
        {
            // The current user's UserID scopes the lookup of a personal copy of the plan.
            UserInfo curUser = BusinessContext.Current.UserInfo;

            //获取门店日结的方案（注意，这个方案是公共的，一定是包含 SearchStyle=2的查询方案）
            //同时判断，当前方案是否存在的
            string sql = @"select ID from EAP_SearchPlanInfo_Ext where SearchId in (
select id from EAP_SearchInfo_Ext where Name = 'SA_SaleDeliveryList')
and IsPublicPlan = '1' and PlanName = '门店日结' and SearchStyle=2";
            DBSession dBSession = DBSessionFactory.getDBSession();
            // Only the first ID is used if several public plans match.
            object valueId = dBSession.executeScalar(sql);
            string planId = string.Empty;
            //查询可能为空
            if (valueId != DBNull.Value && valueId != null)
            {
                planId = valueId.ToString();
            }
            else
            {
                // An empty string means no public plan of this kind exists.
                return planId;
            }
            //查询当前用户是否有过使用过
            string sql1 = @"select ID from EAP_SearchPlanInfo_Ext where SearchId in (
select id from EAP_SearchInfo_Ext where Name = 'SA_SaleDeliveryList')
and SourcePlanId = " + planId + " and UserId='" + EscapeSqlText(curUser.UserID) + "'";

            // A user copy is found through SourcePlanId pointing at the public plan. When one
            // exists, its ID takes precedence.
            valueId = dBSession.executeScalar(sql1);
            //查询可能为空
            if (valueId != DBNull.Value && valueId != null)
            {
                planId = valueId.ToString();
            }
            else
            {
                //这里有两种情况，一种没有使用过查询方案，一种没有这个方案，所以可以直接返回
                return planId;
            }
            // Returns the user's copy if found, otherwise the public plan ID.
            return planId;

        }

        /// <summary>
        /// 外面不能使用销售发货单FILTERANDGROUPCONDS，所以需要自己去查了
        /// //1.先走当前用户的默认查询(即：当前用户使用的查询方案)   一套GETID
        ///2.如果没有上面的，就获取公共的默认方案                   一套GETID
        ///3.如果还没有，就获取基于公共的系统方案 TYPE10             第一套FILTER
        ///
        ///4.如果当前用户使用了这个系统方案，就会为这个用户建议一个方案（不一定存在）  还可能是第一套FILTER
        ///5.如果没有使用系统方案的话，那么用系统方案                                  系统方案GET
        /// </summary>
        public string GetNormalSearchPlanId()
        {
            // The lookup order is the user's own default plan, then the public system plan, then
            // the user's copy of that system plan. It returns an empty string only when neither
            // the user default nor the public system plan exists.
            UserInfo curUser = BusinessContext.Current.UserInfo;

            DBSession dBSession = DBSessionFactory.getDBSession();
            string sql = @"select ID from EAP_SearchPlanInfo_Ext where SearchId in (
select id from EAP_SearchInfo_Ext where Name = 'SA_SaleDeliveryList')
and IsDefault = '1' and UserId = '" + EscapeSqlText(curUser.UserID) + "'";
            // A default plan set by the user wins outright, and no other query runs.
            object valueId = dBSession.executeScalar(sql);
            if (valueId != DBNull.Value && valueId != null)
            {//1.先走当前用户的默认查询(即：当前用户使用的查询方案)
                return valueId.ToString();
            }
            //2.先走公共的默认方案
            string planId = string.Empty;
            string sql1 = @"select ID from EAP_SearchPlanInfo_Ext where SearchId in (
select id from EAP_SearchInfo_Ext where Name = 'SA_SaleDeliveryList')
and IsPublicPlan = '1' and PlanName = '系统方案' and SearchStyle=2 and UserId is null";

            // Only a public system plan with no owner is accepted as the fallback.
            valueId = dBSession.executeScalar(sql1);
            if (valueId != DBNull.Value && valueId != null)
            {
                planId = valueId.ToString();
            }
            else
            {
                //这里有两种情况，一种没有使用过查询方案，一种没有这个方案，所以可以直接返回
                return planId;
            }

            //3.当前用户基于公共系统方案的方案
            string sql2 = @"select ID from EAP_SearchPlanInfo_Ext where SearchId in (
select id from EAP_SearchInfo_Ext where Name = 'SA_SaleDeliveryList')
and SourcePlanId = " + planId + " and UserId='" + EscapeSqlText(curUser.UserID) + "'";

            // When the user has a copy based on the public system plan, that copy is returned
            // instead of the public one.
            valueId = dBSession.executeScalar(sql2);
            if (valueId != DBNull.Value && valueId != null)
            {
                planId = valueId.ToString();
            }

            // Returns the user's copy when found, otherwise the public system plan ID.
            return planId;

        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlText(object value)
        {
            // Doubling single quotes lets the value sit inside a quoted SQL literal. A null value
            // gives null, which concatenates as an empty string.
            return Convert.ToString(value)?.Replace("'", "''");
        }
    }
}
