/*
 * Supplies manufacture-order callbacks in three groups: statements that rewrite stored order data
 * (header start date, kit material quantity, report totals), a duplicate-batch check run before
 * saving, and builders for list, audit, reminder and warning views. The write methods format an
 * order ID into SQL text and run it through DBSessionFactory.getDBSession() with no return value,
 * so their effect is seen only in the database. The audit and voucher-query Execute methods do not
 * run their SQL; they return it in DataRecordSql for the caller to execute. The reminder and
 * warning paths fetch a full table, then copy only the requested page into a fresh table while
 * reporting the full row count. Row-permission ID lists from MPAuthHelper are spliced into several
 * of these queries.
 */
using AjaxPro;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.DataStruct;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DBLayer;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.ST.Interface;
using Ufida.T.UA.MP;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.PRT.Interface;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.UA.MP.ManufactureOrder.Validate;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.DTO;

namespace Ufida.T.MP.BP
{
    // 制造单 回调方法
    public partial class ManufactureOrderBP : BusinessVoucherBpBase<ManufactureOrder, ManufactureOrderDTO>
    {
        public void UpdateStartedProperty(string voucherID)
        {
            // A null or empty ID leaves the header unchanged, and so does any value long.TryParse
            // rejects. Only a parsed number is formatted into the statement below.
            if (string.IsNullOrEmpty(voucherID))
                return;
            long id;
            if (!long.TryParse(voucherID, out id))
                return;
            // The CTE takes the earliest detail startDate after 1900-01-01 for this order. If no
            // detail qualifies, it yields no row, the join finds nothing and the header keeps its
            // date. Example: details starting on day 5 and day 3, plus one null row and one
            // 1900-01-01 row, set the header to day 3.
            string sql = @"WITH sub_minStartDate as (
                             SELECT detail.idManufactureOrderDTO,
                                    MIN(detail.startDate) AS minStartDate
                                  FROM MP_ManufactureOrder_b detail
                                 WHERE detail.idManufactureOrderDTO={0}
                                   AND detail.startDate IS NOT NULL AND detail.startDate>CONVERT(DATE,'1900-01-01',120)
                              GROUP BY idManufactureOrderDTO 
                            )
                        UPDATE ManufactureOrder SET 
                                ManufactureOrder.startDate=CASE WHEN sub_minStartDate.minStartDate>CONVERT(DATE,'1900-01-01',120) 
                                        THEN sub_minStartDate.minStartDate 
                                        ELSE ManufactureOrder.startDate 
                                      END
                            FROM dbo.MP_ManufactureOrder ManufactureOrder
                            JOIN sub_minStartDate
                              ON ManufactureOrder.ID=sub_minStartDate.idManufactureOrderDTO
                            WHERE ManufactureOrder.ID={0}";
            DBSessionFactory.getDBSession().executeNonQuery(string.Format(sql, id));
        }

        /// <summary>
        /// 制造领料控制
        /// </summary>
        public void ValidateStockInControl(Ufida.T.EAP.Domains.DTO newDto, Ufida.T.EAP.Domains.DTO oldDto, out string controlRange, out string controlType, out string controlPwd)
        {
            // Forwards to ValidateFacade.Validate and hands back its three out values as they
            // come. This method passes false as the last argument, while the two methods below
            // pass true.
            ValidateFacade.Validate(newDto, oldDto, out controlRange, out controlType, out controlPwd, false);
        }

        /// <summary>
        /// 工序汇报控制
        /// </summary>
        public void ValidateProcessControl(Ufida.T.EAP.Domains.DTO newDto, Ufida.T.EAP.Domains.DTO oldDto, out string controlRange, out string controlType, out string controlPwd)
        {
            ValidateFacade.Validate(newDto, oldDto, out controlRange, out controlType, out controlPwd, true);
        }

        /// <summary>
        /// 工序委外单控制
        /// </summary>
        /// <param name="newDto"></param>
        /// <param name="oldDto"></param>
        /// <param name="controlRange"></param>
        /// <param name="controlType"></param>
        /// <param name="controlPwd"></param>
        public void ValidateProcessDispatchControl(Ufida.T.EAP.Domains.DTO newDto, Ufida.T.EAP.Domains.DTO oldDto, out string controlRange, out string controlType, out string controlPwd)
        {
            // Same call and same final flag as ValidateProcessControl.
            ValidateFacade.Validate(newDto, oldDto, out controlRange, out controlType, out controlPwd, true);
        }

        /// <summary>
        /// 检查批号是否已在生产制造单中存在（当且仅当领用单类型为生产制造单时）
        /// </summary>
        /// <param name="dto"></param>
        public void CheckBatchNumExists(ManufactureOrderDTO dto)
        {
            // The check runs only for business type code PT01, only when SCMOption.QT() is true,
            // and only when at least one detail row has a batch. In any other case it returns
            // without querying.
            if (dto.BusiType.Code != "PT01")
                return;
            //不开启批号管理则不检查
            if (!SCMOption.QT())
                return;
            if (dto.ManufactureOrderDetails == null || !dto.ManufactureOrderDetails.Any(c => !string.IsNullOrEmpty(c.Batch)))
                return;
            List<string> queryNums = new List<string>();
            List<int> excludeDetailIds = new List<int>();
            // The previous state is read from a dynamic field. When it is absent, every batched
            // row is looked up as new. Otherwise only rows for which IsChanged returns true
            // against the old DTO are looked up.
            var oldDTO = dto.GetDynamicFieldValue("__old_dto__") as ManufactureOrderDTO;
            if (oldDTO == null)
            {
                /// 1。如果oldDTO为null，则全是创建场景
                /// 排除批号为空的明细行
                queryNums = dto.ManufactureOrderDetails.Where(c => !string.IsNullOrEmpty(c.Batch)).Select(c => c.Batch).ToList();
            }
            else
            {
                /// 更新场景
                /// 1。先统计明细的差异，去掉未发生变化的行
                queryNums = dto.ManufactureOrderDetails.Where(c =>
                {
                    // Rows without a batch are dropped before IsChanged is consulted.
                    if (string.IsNullOrEmpty(c.Batch))
                        return false;
                    return IsChanged(c, oldDTO);
                }).Select(c => c.Batch).ToList();

                /// 获取所有明细行ID
                excludeDetailIds = dto.ManufactureOrderDetails.Where(c => !string.IsNullOrEmpty(c.Batch)).Select(c => Convert.ToInt32(c.ID)).ToList();
            }
            // excludeDetailIds holds the ID of every batched row in the current DTO, so an order
            // being updated is not reported as clashing with its own stored rows. An empty
            // queryNums ends the check here, for example on an update where no batched row
            // changed.
            if (queryNums.Count == 0)
                return;
            //生产制造单、工序转移单和产品入库单保存时，需要检查三个单据的批次是否存在重复（前面已经放入需要检查的批次主表ID列表），
            //有则提示xxx行，批特：XXXX，已存在，请重新录入
            //需要取出存在相同批号的制单的信息
            List<string> existsBatchNums = GetManufactureDetailExistsBatchNums(queryNums, excludeDetailIds);
            //将工序转移单和产品入库单相同批次的也取回来
            List<string> batchInterosp = (ServiceFactory.getService() as IProductReceive).GetProductReceiveDetailExistsBatchNums(queryNums);
            existsBatchNums = existsBatchNums.Union(batchInterosp).ToList();
            if (existsBatchNums.Count > 0)
            {
                List<string> messages = new List<string>();
                foreach (var batch in existsBatchNums)
                {
                    // Each duplicate batch produces one message. FirstOrDefault picks the first
                    // detail row carrying that batch, so a batch repeated on several rows reports
                    // only that row's number from GetRowNo. A returned value that equals no row's
                    // Batch exactly gets a message without a row number.
                    var detailDTO = dto.ManufactureOrderDetails.FirstOrDefault(c => c.Batch == batch);
                    if (detailDTO == null)
                    {
                        messages.Add(string.Format("批号：{0} 已存在，请重新录入", batch));
                        continue;
                    }
                    var rowNo = GetRowNo(detailDTO);
                    messages.Add(string.Format("行{0}，批号：{1} 已存在，请重新录入", rowNo, batch));
                }
                // All messages are joined with <br/> into one BusinessException, so the save stops
                // and every clash is shown at once.
                throw new BusinessException("MP_ManufactureOrder_DetailBatchNumIsExists", string.Join("<br/>", messages));
            }
        }

        public List<string> GetManufactureDetailExistsBatchNums(List<string> batchNums, List<int> excludeDetailIds)
        {
            List<string> existsBatchNums = new List<string>();
            // A null or empty list returns an empty result before any SQL runs, so the IN clause
            // below never receives an empty list.
            if (batchNums == null || batchNums.Count == 0)
                return existsBatchNums;
            string sql = @"SELECT DISTINCT detail.batch
                            FROM dbo.MP_ManufactureOrder_b          detail
                                 INNER JOIN dbo.MP_ManufactureOrder head ON head.ID = detail.idManufactureOrderDTO
                            WHERE 1 = 1";
            // When no business type with code PT01 is found, the type filter is left out and
            // details of every order type are searched.
            var busiTypeDTO = SCMAA.GetBusiTypeByCode("PT01");
            if (busiTypeDTO != null)
            {
                sql += string.Format(" AND head.idbusiType = {0} ", busiTypeDTO.ID);
            }
            if (excludeDetailIds != null && excludeDetailIds.Count > 0)
            {
                // Excluded IDs are integers joined directly into the text. When there are none, no
                // NOT IN clause is added.
                sql += " AND detail.id NOT IN (" + string.Join(",", excludeDetailIds) + ") ";
            }
            // Each batch is wrapped in single quotes with any embedded quote doubled, so a batch
            // O'1 becomes 'O''1'.
            sql += " AND detail.batch IN (" + string.Join(",", batchNums.Select(c => "'" + c.Replace("'", "''") + "'")) + ") ";

            var detailBatchNums = DBSessionFactory.getDBSession().findDataTable(sql);
            if (detailBatchNums.Rows.Count > 0)
            {
                foreach (var row in detailBatchNums.Rows)
                {
                    // SELECT DISTINCT yields one row per batch value, returned as stored.
                    var code = ((DataRow)row)["batch"].ToString();
                    existsBatchNums.Add(code);
                }
            }
            return existsBatchNums;
        }
        #region //单据汇总

        /// <summary>
        /// Builds, without running, the SQL that lists manufacture orders whose voucherstate is 181
        /// for the pending-audit list. The caller executes result.DataRecordSql.
        /// </summary>
        public ToBeAuditResult Execute(ToBeAuditQuery parameter)
        {
            // The module ID in the link is the lower-cased ToBeAuditName, so a name MO gives
            // mId=mo.
            string requestUrl = "BAPView/Voucher.aspx?sysId=mp&mId=" + parameter.ToBeAuditName.ToLower()
                              + "&pId=voucherView";
            string mainTableName = "MP_ManufactureOrder";
            //待审单据状态
            string whereClip = string.Format(" voucherstate='{0}'", "181");


            // The department and user row permissions each add a clause that still keeps orders
            // with no linked department or maker user, so such orders stay listed.
            string rowauthString = MPAuthHelper.GetRowAuthByArchiveName("DepartmentDTO");
            if (!string.IsNullOrEmpty(rowauthString))
            {
                whereClip += @"and (AA_Department.ID is null or AA_Department.ID in (" + rowauthString + "))";
            }
            string userRowAuth = MPAuthHelper.GetRowAuthByArchiveName("UserDTO");
            if (!string.IsNullOrEmpty(userRowAuth))
            {
                whereClip += @"and (EAP_User.ID is null or EAP_User.ID in (" + userRowAuth + "))";
            }

            var result = new ToBeAuditResult();
            string selectSql = @"SELECT {mainTable}.id AS id, 
                                   (SELECT name FROM SM_VoucherType WHERE code='{code}') AS vouchertypename,
                                   {mainTable}.code AS code,                                                                   
                                   {mainTable}.voucherdate AS voucherdate,
                                   AA_Department.name AS departmentname,
                                   null as PartnerName,
                                   {mainTable}.maker AS MakerName,
                                   '{requestUrl}' AS requesturl, 
                                   '{code}' AS busicode ";
            string remainSql = @"
                             FROM 
                                {mainTable}
                             LEFT JOIN AA_Department  ON {mainTable}.iddepartment = AA_Department.id
                             LEFT Join EAP_User on {mainTable}.makerId=EAP_User.id
                             WHERE {whereOql}";
            selectSql += remainSql;
            // Placeholders in the combined SQL are replaced one after another. {whereOql} goes
            // last, and whereClip itself holds no placeholders, so nothing inserted is rewritten
            // by a later step.
            selectSql = selectSql.Replace("{mainTable}", mainTableName);
            selectSql = selectSql.Replace("{code}", parameter.ToBeAuditName);
            selectSql = selectSql.Replace("{requestUrl}", requestUrl);
            selectSql = selectSql.Replace("{whereOql}", whereClip);
            result.DataRecordSql = selectSql;

            return result;
        }

        /// <summary>
        /// Builds, without running, the SQL that searches manufacture orders by code, date range,
        /// department, maker and voucher state. The SQL is returned in DataRecordSql.
        /// </summary>
        public VoucherQueryResult Execute(VoucherQueryContext queryContext)
        {
            VoucherQueryResult result = new VoucherQueryResult();
            string requestUrl = "BAPView/Voucher.aspx?sysId=mp&mId=" + queryContext.VoucherTypeCode.ToLower()
                              + "&pId=voucherView";
            string mainTableName = "MP_ManufactureOrder";
            string selectSql = @"SELECT 
                            {mainTable}.id AS id, 
                            (SELECT name FROM SM_VoucherType where code='{code}' ) AS vouchertypename, 
                            AA_BusiType.name AS busitypename,
                            {mainTable}.code AS code,                                                        
                            {mainTable}.voucherdate AS voucherdate,
                            AA_Department.name AS departmentname,
                            null as partnername,
                            null as personName,
                            {mainTable}.maker AS MakerName,
                            '{requestUrl}' AS requesturl, 
                            '{code}' AS busicode    
                            ";
            //只有出入库单据，才关联业务类型
            selectSql = selectSql.Replace("AA_BusiType.name", "null");
            // AA_BusiType is not joined because busitypename was replaced by null just above.
            selectSql += @" FROM 
                             {mainTable}
                           LEFT JOIN AA_Person  on {mainTable}.idperson = AA_Person.id
                           LEFT JOIN AA_Department on {mainTable}.iddepartment = AA_Department.id
                           LEFT Join EAP_User on {mainTable}.makerId=EAP_User.id
                           WHERE {whereOql}";
            // 过滤条件

            string whereClip = " 1=1 ";
            //单据编码
            if (!string.IsNullOrEmpty(queryContext.SearchEntity.VoucherCode))
            {
                // The code filter and the maker filter are substring matches with embedded single
                // quotes doubled.
                whereClip += " AND {mainTable}.code like '%" + queryContext.SearchEntity.VoucherCode.Replace("'", "''") + "%'";
            }
            //单据日期

            if (!string.IsNullOrEmpty(queryContext.SearchEntity.VoucherDate[0]))
            {
                whereClip += " AND {mainTable}.voucherDate >= " + TPDateTime.ToSQL(TPDateTime.ToDateTime(queryContext.SearchEntity.VoucherDate[0]));
            }
            if (!string.IsNullOrEmpty(queryContext.SearchEntity.VoucherDate[1]))
            {
                // The end date is moved to 23:59:59 of the same day, so vouchers dated at any time
                // on that day are included.
                whereClip += " AND {mainTable}.voucherDate <= " + TPDateTime.ToSQL(TPDateTime.ToDateTime(queryContext.SearchEntity.VoucherDate[1]).AddHours(23).AddMinutes(59).AddSeconds(59));
            }
            //部门
            if (!string.IsNullOrEmpty(queryContext.SearchEntity.Department))
            {
                // An explicit department choice replaces the department row permission; without
                // one, the permission clause applies instead. ToIdList keeps only the numeric
                // parts of the choice.
                whereClip += " AND AA_Department.id in (" + ToIdList(queryContext.SearchEntity.Department) + ")";
            }
            else
            {
                string departmentAuth = MPAuthHelper.GetRowAuthByArchiveName("DepartmentDTO");
                if (!string.IsNullOrEmpty(departmentAuth))
                {
                    //部门后面跟的设置模板是空时
                    whereClip += "and (AA_Department.ID is null or AA_Department.ID in (" + departmentAuth + "))";
                }

            }
            //制单人从过滤条件获取
            if (!string.IsNullOrEmpty(queryContext.SearchEntity.Maker))
            {
                whereClip += " AND {mainTable}.maker like '%" + queryContext.SearchEntity.Maker.Replace("'", "''") + "%'";
            }
            //一般还要加上复合审批人的条件
            string userRowAuth = MPAuthHelper.GetRowAuthByArchiveName("UserDTO");
            // The user row permission applies whether or not a maker filter was given.
            if (!string.IsNullOrEmpty(userRowAuth))
            {
                whereClip += @"and (EAP_User.ID is null or EAP_User.ID in (" + userRowAuth + "))";
            }

            if (!string.IsNullOrWhiteSpace(queryContext.SearchEntity.VoucherState))
            {
                // Voucher states also pass through ToIdList, so a state list containing no number
                // becomes in ( NULL ) and matches nothing.
                whereClip += " and {mainTable}.VoucherState in ( " + ToIdList(queryContext.SearchEntity.VoucherState) + " ) ";
            }

            // {mainTable} inside whereClip must be replaced here. The select text's own
            // {mainTable} replacement below runs before whereClip is inserted and would not reach
            // it.
            whereClip = whereClip.Replace("{mainTable}", mainTableName);

            result.DataRecordSql = selectSql.Replace("{mainTable}", mainTableName);
            result.DataRecordSql = result.DataRecordSql.Replace("{requestUrl}", requestUrl);
            result.DataRecordSql = result.DataRecordSql.Replace("{code}", queryContext.VoucherTypeCode);
            result.DataRecordSql = result.DataRecordSql.Replace("{whereOql}", whereClip);
            return result;
        }

        private static string ToIdList(string ids)
        {
            var values = new List<string>();
            foreach (var part in ids.Split(','))
            {
                long value;
                // Splits on commas, trims spaces and single quotes from each part, and keeps the
                // parts that parse as long, written in invariant culture. Example: 12, '34',x
                // gives 12,34. If nothing parses, the result is NULL, so an IN list built from it
                // stays valid.
                if (long.TryParse(part.Trim().Trim('\'').Trim(), out value))
                    values.Add(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            return values.Count > 0 ? string.Join(",", values) : "NULL";
        }
        #endregion

        /// <summary>
        /// 获取最大成套配套标料数量
        /// </summary>
        /// <param name="dto"></param>
        public void CalcWholeSuitMaterialQuantity(ManufactureOrderDTO dto)
        {
            #region 取最小成套标配(产品的等倍的材料领用最小值*产品定额/产品本身的数量) 计算成果标配物料数量

            //新增判断 取的最大或变最小 材料对消耗 问题
            string sql = @"UPDATE A set
wholeSuitMaterialQuantity= case ROUND(B.Quantity,{1}) when 0 then null else ROUND(B.Quantity,{1}) end
from MP_ManufactureOrder_b A
LEFT JOIN 
(
    select min(WholeSuitQuantity) as Quantity,Product.ID from(
        SELECT ProductDetail.ID,(CONVERT(DECIMAL(28,14),(SUM(isnull(MaterialDetail.TotalRequisitionedQuantity, 0) * isnull(MaterialDetail.MainItemQuantity, 1) / (isnull(MaterialDetail.subItemQuantity, 1))) + sum(isnull(MaterialDetail.totalAdditionalMaterialQuantity, 0) * isnull(MaterialDetail.MainItemQuantity, 1) / (isnull(MaterialDetail.subItemQuantity, 1)))))
        * max(ProductDetail.BaseQuantity)
        / sum(case when isnull(SubstituteType, 0) = 57519 then MaterialDetail.MainQuantity when isnull(SubstituteType, 0) = 0 then MaterialDetail.Quantity else 0 end)) as WholeSuitQuantity 
        from  MP_ManufactureOrder_Material MaterialDetail,MP_ManufactureOrder_b ProductDetail
        where
        MaterialDetail.IdManufactureOrderDetailDTO = ProductDetail.ID
        and ProductDetail.idManufactureOrderDTO='{0}'
        and isnull(MaterialDetail.IsInvertedMaterial, 0) = 0
        and isnull(MaterialDetail.isAdditionalMaterial, 0) = 0
        and isnull(MaterialDetail.IsClose, 0) = 0
        group by(CASE WHEN isnull(SubstituteGroupID,'-1')= '-1' THEN CONVERT(nvarchar(100),MaterialDetail.id) ELSE SubstituteGroupID END),ProductDetail.ID
    ) Product GROUP BY Product.ID
) B ON A.ID=B.ID 
WHERE A.idManufactureOrderDTO='{0}'";
            // Materials of each product row are grouped by substitute group, or one by one when
            // there is none; inverted, additional and closed materials are excluded. Each group's
            // kit count is (requisitioned + additional quantity) ×
            // MainItemQuantity/subItemQuantity × the product BaseQuantity ÷ the group's required
            // quantity. The smallest count, rounded to QuantityPrecision, becomes
            // wholeSuitMaterialQuantity. Example: BaseQuantity 10, group X with 10 of 20
            // requisitioned and group Y with 5 of 5, both ratios 1, gives 5 and 10, so 5. A zero
            // result, or a product row with no such material, is stored as null.
            DBSessionFactory.getDBSession().executeNonQuery(string.Format(sql, dto.ID.ToString(), BusinessContext.Current.AccountInfo.QuantityPrecision));
            #endregion
        }

        /// <summary>
        /// 计算成套汇报总汇报数量
        /// </summary>
        /// <param name="dto"></param>
        public void CalcWholeSuitTotalReportQuantity(ManufactureOrderDTO dto)
        {
            string sql = @"UPDATE MP_ManufactureOrder_b
SET TotalReportQuantity = tempDetail.maxTotalReportQuantity,
    WholeSuitTotalReportQuantity = tempDetail.minTotalReportQuantity
FROM
(
	SELECT Process.idManufactureOrderDetailDTO,
	       MAX(ISNULL(Process.TotalReportQuantity, 0)) AS maxTotalReportQuantity,
	       MIN(ISNULL(Process.TotalReportQuantity, 0)) AS minTotalReportQuantity,
		   COUNT(1) AS TotalCount,
		   SUM(Process.NotStarted) AS NotStartedCount,
		   SUM(Process.IsFinished) AS IsFinishedCount
	FROM (
		SELECT idManufactureOrderDetailDTO,
			TotalReportQuantity,
			CASE WHEN ProcessReportState=56638 THEN 1 ELSE 0 END AS NotStarted,
			CASE WHEN ProcessReportState=56640 THEN 1 ELSE 0 END AS IsFinished
		FROM dbo.MP_ManufactureOrder_Process
		WHERE voucherId IN ( {0} ) AND IsClose = 0
		) Process
	GROUP BY Process.idManufactureOrderDetailDTO
) tempDetail
WHERE MP_ManufactureOrder_b.id = tempDetail.idManufactureOrderDetailDTO;";
            // For each product row, over the order's open process rows (IsClose = 0),
            // TotalReportQuantity takes the largest reported quantity and
            // WholeSuitTotalReportQuantity the smallest, with nulls counted as 0. Example:
            // processes at 8, 5 and null give 8 and 0. Product rows without open process rows are
            // left unchanged.
            DBSessionFactory.getDBSession().executeNonQuery(string.Format(sql, dto.ID.ToString(), BusinessContext.Current.AccountInfo.QuantityPrecision));
        }

        /// <summary>
        /// 通过单据编码取得单据状态
        /// </summary>
        /// <param name="code">单据编码</param>
        /// <returns>单据状态</returns>
        public string GetVoucherStateByCode(string code)
        {
            return Be.GetVoucherStateByCode(code);
        }

        #region 工作提醒-制造工作提醒（4个）

        /// <summary>
        /// 工作提醒
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public PendingBizResult Execute(PendingBizQuery parameter)
        {
            PendingBizResult rt = new PendingBizResult();
            // Reminders are produced only when the current user's market organization ID is 1.
            // Otherwise, and for any name other than MoInWarehousePending, an empty result is
            // returned.
            if (((UserInfo)TPContext.Current.User).CurrentMarketOrg.ID.ToString() != "1")
                return rt;
            if (parameter.PendingBizName == "MoInWarehousePending")
            {
                rt = ManageMoInWarehousePending(parameter);
            }
            return rt;
        }

        /// <summary>
        /// 工作提醒-待入库的生产制造单
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private PendingBizResult ManageMoInWarehousePending(PendingBizQuery parameter)
        {

            var rt = new PendingBizResult();
            // This column setting decides whether rows are listed per detail line or collapsed to
            // one row per order. It applies to both the count path and the data path.
            var isShowDetail = SCMColumnSet.GetColumnSetIsShowDetail("Mp_MoInWarehousePending");
            if (parameter.OnlyGetRecordCount)
            {
                // Counting fetches the default field set, collapsed per order when details are
                // hidden, and uses its Count. HasRecord is set only when that count is above zero.
                int recordCount = PendingMoInWarehouse(string.Empty, parameter.OrderByFields, isShowDetail).Count;
                if (recordCount > 0)
                {
                    rt.HasRecord = true;
                    rt.RecordCount = recordCount;
                }
                return rt;
            }
            else
            {
                // The caller's PendInQuantity field is rewritten as ordered quantity minus
                // stocked-in quantity, with null counted as zero; 100 ordered with 30 stocked in
                // shows 70.
                var selectFields = parameter.SelectFields.Replace("PendInQuantity AS PendInQuantity", " Quantity-isnull(TotalStockInQuantity,0) as PendInQuantity ");
                var dataRecord = PendingMoInWarehouse(selectFields, parameter.OrderByFields, isShowDetail);
                if (dataRecord.DataTable == null)
                {
                    return rt;
                }
                if (dataRecord.Count > 0)
                {
                    int beginIndex = parameter.RecordEntity.BeginIndex;
                    int endIndex = parameter.RecordEntity.EndIndex;
                    int count = dataRecord.Count;
                    rt.HasRecord = true;

                    rt.RecordData = dataRecord;

                    //不做原生dataRecord分页，因为dataRecord数据量太大
                    UFTable tempRecordData = new UFTable();
                    tempRecordData.DataTable = dataRecord.DataTable.Clone();

                    // Only the requested page is copied into a cloned empty table. Example:
                    // BeginIndex 0 and EndIndex 9 copy rows 0 to 9 out of 25 rows, but stop at row
                    // 4 when there are only 5 rows. TotalCount still reports all rows.
                    if (count <= endIndex)
                    {
                        for (int i = beginIndex; i < count; i++)
                        {
                            tempRecordData.DataTable.ImportRow(dataRecord.DataTable.Rows[i]);
                        }
                    }
                    else
                    {
                        for (int i = beginIndex; i <= endIndex; i++)
                        {
                            tempRecordData.DataTable.ImportRow(dataRecord.DataTable.Rows[i]);
                        }
                    }
                    rt.RecordData = tempRecordData;
                    rt.RecordEntity = new DataRecordEntity();
                    rt.RecordEntity.TotalCount = dataRecord.Count;
                }
            }
            return rt;
        }

        /// <summary>
        /// 待入库的生产制造单总笔数
        /// </summary>
        /// <returns></returns>
        private int PendingMoInWarehouseOfCount()
        {
            // Passing true leaves out the ORDER BY clause, so only the filter is used for the
            // count.
            var whereOql = PendingMoInWarehouseWhereOql(string.Empty, true);
            var persist = new NewDTOPersister();
            return persist.GetCount(new ManufactureOrderDetailDTO(), whereOql);
        }

        /// <summary>
        /// 工作提醒待入库的生产制造单
        /// </summary>
        /// <returns></returns>
        private UFTable PendingMoInWarehouse(string selectFields, string orderByFields, bool isShowDetail)
        {
            UFTable ufTable;
            var isNullOrderByFields = false;
            // A null or empty orderByFields adds no ORDER BY. A whitespace-only value is not empty
            // here, so PendingMoInWarehouseWhereOql applies the default order instead.
            if (String.IsNullOrEmpty(orderByFields))
            {
                isNullOrderByFields = true;
            }
            else
            {
                isNullOrderByFields = false;
            }
            var whereOql = PendingMoInWarehouseWhereOql(orderByFields, isNullOrderByFields);
            if (String.IsNullOrEmpty(selectFields))
            {
                /// 看板不显示色组名称
                selectFields = @"ManufactureOrder.VoucherDate,
                                     ManufactureOrder.Code,
                                     ManufactureOrder.Department.Code,
                                     ManufactureOrder.Department.Name,
                                     ManufactureOrder.Person.Code,
                                     ManufactureOrder.Person.Name,"
                        + SCMUserDefineField.GetUserDefineFields(
                        "ManufactureOrder",
                        "ManufactureOrderDTO",
                        "ManufactureOrder",
                        ".") +
                                     @"Inventory.Code,
                                     Inventory.Name,
                                     Inventory.Specification,
                                     Inventory.InventoryDescript,
                                     freeItem0,
                                     freeItem1,
                                     freeItem2,
                                     freeItem3,
                                     freeItem4,
                                     freeItem5,
                                     freeItem6,
                                     freeItem7,
                                     freeItem8,
                                     freeItem9,"
                        + SCMUserDefineField.GetInventoryUserDefineFields("Inventory", ".") +
                                     @"Unit.Name,
                                     Quantity,
                                     TotalStockInQuantity,
                                     Quantity-isnull(TotalStockInQuantity,0) as PendInQuantity,"
                        + SCMUserDefineField.GetUserDefineFields("ManufactureOrder", "ManufactureOrderDetailDTO", "ManufactureOrderDetailDTO", ".") +
                                     @"ManufactureOrderDetailDTO.id ,
                                     ManufactureOrder.ID,";
            }
            var persist = new NewDTOPersister();
            var oqlCommand = new OqlCommand(selectFields, whereOql, false, false);
            ufTable = persist.SearchTable(new ManufactureOrderDetailDTO(), oqlCommand);
            if (!isShowDetail)
            {
                // When details are hidden, rows are collapsed to the first row of each
                // ManufactureOrder_ID, in order of first appearance, so the select list must yield
                // that column. Example: rows for orders 7, 7 and 9 become one row for 7 and one
                // for 9.
                List<string> VoucherCodeList = ufTable.DataTable.Rows.Cast<DataRow>().Select(row => row["ManufactureOrder_ID"].ToString()).ToList();
                // An ID is kept only at its first index, giving distinct IDs in their original
                // order.
                VoucherCodeList = VoucherCodeList.Where((x, i) => VoucherCodeList.FindIndex(y => y == x) == i).ToList();
                DataTable dt = new DataTable();
                dt = ufTable.DataTable.Clone();
                foreach (string vc in VoucherCodeList)
                {
                    foreach (DataRow row in ufTable.DataTable.Rows)
                    {
                        if (row["ManufactureOrder_ID"].ToString() == vc)
                        {
                            dt.Rows.Add(row.ItemArray);
                            break;
                        }
                    }
                }
                ufTable.DataTable = dt;
            }
            return ufTable;
        }

        private string PendingMoInWarehouseWhereOql(string orderByFields, bool isNullOrderByFields)
        {
            var filters = new List<string>();

            #region 新增过滤条件
            //生产制造单子表Detail的完工日期为空值，且Detail的认最终完工标志为空值
            var detailFilterString = " ManufactureOrderDetailDTO.finishDate is null";
            // A detail line counts as pending only when it has no finishDate and its order's
            // VoucherState code is 01. All filters are joined with AND.
            filters.Add(detailFilterString);
            //制造订单表头的订单当前状态 为 审核
            var headFilterString = " ManufactureOrder.VoucherState.Code='01' ";
            filters.Add(headFilterString);
            //业务权限
            GetAuth(filters);
            #endregion

            var whereOql = string.Join(" AND ", filters.ToArray());
            if (!isNullOrderByFields)
            {
                // ORDER BY is appended to the filter text itself. A blank value sorts by
                // PreFinishDate, then by order Code.
                if (orderByFields.Trim().Equals(string.Empty))
                {
                    whereOql += " order by PreFinishDate asc,ManufactureOrder.Code asc";
                }
                else
                {
                    whereOql += " order by " + orderByFields;
                }
            }
            return whereOql;
        }

        private void GetAuth(List<string> filters, string head = "ManufactureOrder")
        {
            var departmentAuthItemIdString = MPAuthHelper.GetRowAuthByArchiveName("DepartmentDTO");
            // Each permission list that is not null adds a clause. The department and person
            // clauses also keep orders with no department or no person; the inventory clause
            // requires a listed inventory.
            if (departmentAuthItemIdString != null)
            {
                filters.Add(" (" + head + ".iddepartment is null or " + head + ".Department.ID in (" + departmentAuthItemIdString + "))");
            }
            var personAuthItemIdString = MPAuthHelper.GetRowAuthByArchiveName("PersonDTO");
            if (personAuthItemIdString != null)
            {
                filters.Add(" (" + head + ".idperson is null or " + head + ".Person.ID in (" + personAuthItemIdString + "))");
            }
            var inventoryAuthItemIdString = MPAuthHelper.GetRowAuthByArchiveName("InventoryDTO");
            if (inventoryAuthItemIdString != null)
            {
                filters.Add(" Inventory.ID in (" + inventoryAuthItemIdString + ")");
            }
        }
        #endregion


        #region 预警柱状图
        public ForcastWarningResult Execute(ForcastWarningQuery parameter)
        {
            ForcastWarningResult rt = new ForcastWarningResult();
            // Dispatches on WarningName. A name matching none of the three returns an empty
            // result.
            if (parameter.WarningName == "ManufacturedFinishWarning")
            {
                rt = ManageMoCompleteWarning(parameter);
            }
            else if (parameter.WarningName == "MaterialExceedWarning")
            {
                rt = ManageMaterialExceedWarning(parameter);
            }
            else if (parameter.WarningName == "ManuProcessRateWarning")
            {
                rt = ManuProcessRateWarning(parameter);
            }
            return rt;
        }

        /// <summary>
        /// 制造预警：已完工的数量超额预警
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private ForcastWarningResult ManageMoCompleteWarning(ForcastWarningQuery parameter)
        {
            var rt = new ForcastWarningResult();
            // An MP option value of 0 turns this warning off for both count requests and data
            // requests.
            if (MPOption.GetProperty("MP", "ManufacturedFinishWarning").Value == "0")
            {
                return rt;
            }
            if (parameter.OnlyGetRecordCount)
            {
                int recordCount = WarningMoCompleteOfCount(parameter);
                if (recordCount > 0)
                {
                    rt.HasRecord = true;
                    rt.RecordCount = recordCount;
                }
                return rt;
            }

            // Paging works as in ManageMoInWarehousePending: the requested range is copied into a
            // clone and stops at the last row, while TotalCount reports all rows.
            var dataRecord = WarningMoComplete(string.Empty, parameter.OrderByFields, parameter);
            if (dataRecord.DataTable == null) return rt;
            if (dataRecord.Count > 0)
            {
                int beginIndex = parameter.RecordEntity.BeginIndex;
                int endIndex = parameter.RecordEntity.EndIndex;
                int count = dataRecord.Count;//必须是dataRecord，而不是dataRecord.DataTable.Rows
                rt.HasRecord = true;
                rt.RecordData = dataRecord;
                UFTable tempRecordData = new UFTable();
                tempRecordData.DataTable = dataRecord.DataTable.Clone();
                if (count <= endIndex)
                {
                    for (int i = beginIndex; i < count; i++)
                    {
                        tempRecordData.DataTable.ImportRow(dataRecord.DataTable.Rows[i]);
                    }
                }
                else
                {
                    for (int i = beginIndex; i <= endIndex; i++)
                    {
                        tempRecordData.DataTable.ImportRow(dataRecord.DataTable.Rows[i]);
                    }
                }
                rt.RecordData = tempRecordData;
                rt.RecordEntity = new DataRecordEntity();
                rt.RecordEntity.TotalCount = dataRecord.Count;
            }
            return rt;
        }
        #endregion
    }
}
