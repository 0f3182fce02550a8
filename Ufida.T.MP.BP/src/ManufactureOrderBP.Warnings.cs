/*
 * Builds the two manufacturing warning queries for this business process: due-or-overdue
 * completion of order detail rows, and over-requisition of material detail rows. It also provides
 * a helper that splits order details into one row per source relation. Each warning is switched
 * off when its MP option value is "0". The count and table methods of a warning share one
 * where-builder, which adds the fixed filters, GetAuth conditions, an optional search-plan filter
 * in message mode, and an order-by only when the caller asked for sorting. The completion table
 * gets its warning level and day columns filled in memory after the query. The material warning
 * slices the fetched rows into one page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Ufida.T.EAP.MQF;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.MP.DTO;
using Ufida.T.EAP.Interface;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Base.Interface;
using Ufida.T.BAP.Base.SQLDataAccess;
using Ufida.T.AA.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.EAP.DataStruct;
using Ufida.T.MP.BE;
using Ufida.T.EAP.Aop;
using System.Linq;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.PRT.Interface;
using Ufida.T.BAP.Base.DTO.Others;
using Ufida.T.DR.Base;
using Ufida.T.EAP.AopBase.Attribute;
using Ufida.T.Process.Base.Interface;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.EAP.Utility;

namespace Ufida.T.MP.BP
{

    /// <summary>
    /// ManufactureOrder的BP
    /// </summary>
    public partial class ManufactureOrderBP : BusinessVoucherBpBase<ManufactureOrder, ManufactureOrderDTO>
    {
        #region "预警"

        #region "完工预警"

        #region "完工预警"
        /// <summary>
        /// 完工预警总数
        /// </summary>
        /// <param name="c">前台运行时信息单元</param>
        /// <returns>完工预警总数值</returns>
        private int WarningMoCompleteOfCount(ForcastWarningQuery c)
        {
            // An option value of "0" turns the completion warning off, so no query runs and the
            // count is 0.
            if (MPOption.GetProperty("MP", "ManufacturedFinishWarning").Value == "0")
            {
                return 0;
            }

            DateTime loginDate = BusinessContext.Current.UserInfo.LoginDate;
            // An empty sort and isNullOrderByFields=true keep the count query free of any "order
            // by".
            string whereOql = WarningMoCompleteWhereOql(string.Empty, loginDate, true,c);
            NewDTOPersister dtoPersister = new NewDTOPersister();
            return dtoPersister.GetCount(new ManufactureOrderDetailDTO(), whereOql);
        }

        /// <summary>
        /// 完工预警
        /// </summary>
        /// <param name="selectFields">投影属性</param>
        /// <param name="orderByFields">排序属性</param>
        /// <param name="c">过滤条件</param>
        /// <returns>返回查询结果</returns>
        private UFTable WarningMoComplete(string selectFields, string orderByFields, ForcastWarningQuery c)
        {
            // The same option switch as the count method; a disabled warning yields an empty
            // UFTable.
            if (MPOption.GetProperty("MP", "ManufacturedFinishWarning").Value == "0")
            {
                return new UFTable();
            }
            UFTable result;            
            DateTime loginDate = BusinessContext.Current.UserInfo.LoginDate;
            // The flag ends up equal to string.IsNullOrEmpty(orderByFields). It tells the
            // where-builder whether to append any order-by at all.
            bool isNullOrderByFields = false;
            if (string.IsNullOrEmpty(orderByFields))
            {
                isNullOrderByFields = true;
            }
            else
            {
                isNullOrderByFields = false;
            }
            string whereOql = WarningMoCompleteWhereOql(orderByFields, loginDate, isNullOrderByFields, c);
            if (string.IsNullOrEmpty(selectFields))
            {
                // The default projection reads from the detail DTO, reaching header, inventory and
                // unit fields by path. UnFinishQuantity is Quantity minus stocked-in quantity with
                // null read as 0: ordered 100 and stocked in 60 gives 40. EarlyWarningState and
                // WarningDays are only placeholders here and are rebuilt below.
                selectFields = @"ManufactureOrder.VoucherDate,
                                     ManufactureOrder.Code,
                                     ManufactureOrder.Department.Name,
                                     ManufactureOrder.Person.Name,
                                     ManufactureOrder.Memo,
                                     ManufactureOrder.MakerID,
                                     ManufactureOrder.AuditorID," + SCMUserDefineField.GetUserDefineFields("ManufactureOrder", "ManufactureOrderDTO", "ManufactureOrder", ".", UserDefineFieldsEnum.All, false, true) + @"Inventory.Code,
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
                                     freeItem9," + SCMUserDefineField.GetInventoryUserDefineFields("Inventory", ".", false, true) + @"Unit.Name,
                                     Quantity,
                                     Unit2.Name,
                                     Quantity2,
                                     ManufactureOrderDetailDTO.PreStartDate,
                                     ManufactureOrderDetailDTO.PreFinishDate,
                                     ManufactureOrderDetailDTO.StartDate,
                                     TotalStockInQuantity,
                                     TotalStockInQuantity2,

                                     Quantity-isnull(TotalStockInQuantity,0) as UnFinishQuantity,
                                     Quantity2-isnull(TotalStockInQuantity2,0) as UnFinishQuantity2," + SCMUserDefineField.GetUserDefineFields("ManufactureOrder", "ManufactureOrderDetailDTO", "ManufactureOrderDetailDTO", ".", UserDefineFieldsEnum.All, false, true) + @"ManufactureOrderDetailDTO.id ,ManufactureOrder.ID,null as EarlyWarningState,0 as WarningDays";
            }

            //数据查询
            NewDTOPersister dtoPersister = new NewDTOPersister();
            OqlCommand command = new OqlCommand(selectFields, whereOql, false, false);
            // The query returns all matching rows at once; this method does no paging.
            result = dtoPersister.SearchTable(new ManufactureOrderDetailDTO(), command);
            DataTable dataTable = result.DataTable;
            //第二步添加字段，预警等级，预警天数
            try
            {
                // The placeholder columns come back from the query with database types. They are
                // dropped and re-added as a plain string column and a double column.
                // Columns.Remove throws when the column is absent, for example with
                // caller-supplied selectFields, and the empty catch ignores that.
                result.DataTable.Columns.Remove("EarlyWarningState");
            }
            catch { }
            dataTable.Columns.Add("EarlyWarningState");
            try
            {
                result.DataTable.Columns.Remove("WarningDays");
            }
            catch { }
            dataTable.Columns.Add("WarningDays", typeof(double));
            //第三步，填充预警等级，预警天数赋值
            IEnumService enumService = ServiceFactory.getService() as IEnumService;
            foreach (DataRow row in dataTable.Rows)
            {
                // Each row is compared with the login date, including the time part. Only an
                // exactly equal instant counts as "due today".
                DateTime preFinishDate = TPDateTime.DBToDateTime(row["PreFinishDate"]);
                // Finish date after login gives code "00", equal gives "01", before gives "02".
                // The text shown comes from the EarlyWarning enum service.
                int compare = DateTime.Compare(preFinishDate, loginDate);
                if (compare > 0)
                {
                    row["EarlyWarningState"] = enumService.getEnumValue("EarlyWarning", "00");
                }
                else if (compare == 0)
                {
                    row["EarlyWarningState"] = enumService.getEnumValue("EarlyWarning", "01");
                }
                else
                {
                    row["EarlyWarningState"] = enumService.getEnumValue("EarlyWarning", "02");
                }
                TimeSpan ts = preFinishDate.Subtract(loginDate);
                // Days between finish date and login, rounded to a whole number. Math.Round uses
                // to-even rounding, so 2.5 becomes 2. The absolute value is stored, so 3.4 days
                // ahead and 3.4 days overdue both give 3, and the state column tells them apart.
                double timesDays = System.Math.Round(ts.TotalDays, 0);
                if (timesDays != 0)
                {
                    row["WarningDays"] = System.Math.Abs(timesDays);
                }
                else
                {
                    row["WarningDays"] = 0;
                }
            }
            // The database already sorted by orderByFields. This pass re-sorts only by the two
            // computed columns, because the database cannot order by values filled in here.
            if (!string.IsNullOrEmpty(orderByFields))
            {
                //第四步，预警等级，预警天数进行排序
                string enumOrderBy = string.Empty;
                // A sort key found anywhere in the string, including at the very start, triggers
                // the in-memory re-sort.
                if (orderByFields.IndexOf("EarlyWarningState ASC") >= 0)
                {
                    enumOrderBy = "EarlyWarningState ASC,";
                }
                else if (orderByFields.IndexOf("EarlyWarningState DESC") >= 0)
                {
                    enumOrderBy = "EarlyWarningState DESC,";
                }
                string dayOrderBy = string.Empty;
                if (orderByFields.IndexOf("WarningDays ASC") >= 0)
                {
                    dayOrderBy = "WarningDays ASC";
                }
                else if (orderByFields.IndexOf("WarningDays DESC") >= 0)
                {
                    dayOrderBy = "WarningDays DESC";
                }
                if (!string.IsNullOrEmpty(enumOrderBy) || !string.IsNullOrEmpty(dayOrderBy))
                {
                    // Joins the found keys into a DataView sort string. With only the state key,
                    // its trailing comma is cut: "EarlyWarningState ASC". With both keys:
                    // "EarlyWarningState ASC,WarningDays ASC". With only the day key: "WarningDays
                    // DESC". Other keys in orderByFields are not part of this sort.
                    string fieldOrderBy = (string.IsNullOrEmpty(dayOrderBy) ? enumOrderBy.Substring(0, enumOrderBy.Length - 1):enumOrderBy) + dayOrderBy;
                    DataView dataView = dataTable.DefaultView;
                    dataView.Sort = fieldOrderBy;
                    // ToTable copies the rows in view order into a new table, which replaces the
                    // result's table so callers see the sorted rows.
                    dataTable = dataView.ToTable();
                    result.DataTable = dataTable;
                }
            }
            return result;
        }

        /// <summary>
        /// 加入完工预警where条件语句处理
        /// </summary>
        /// <param name="orderByFields">排序属性</param>
        /// <param name="loginDate">当前登录日期</param>
        /// <param name="isNullOrderByFields">是否默认排序</param>
        /// <param name="c">过滤条件</param>
        /// <returns>返回where条件语句</returns>
        private string WarningMoCompleteWhereOql(string orderByFields, DateTime loginDate, bool isNullOrderByFields,ForcastWarningQuery c)
        {
            // The look-ahead window in days from the MP options. double.Parse throws
            // FormatException if the stored value is not numeric.
            double dueDays = double.Parse(MPOption.GetProperty("MP", "ManufacturedFinishWarningDays").Value);
            List<string> conditions = new List<string>();
            // DATEDIFF gives the days from login to the planned finish date. Rows due within
            // dueDays pass, and so do all overdue rows, since their difference is negative. With
            // dueDays 3, a row due in 5 days is left out, while one 2 days overdue (-2) is kept.
            conditions.Add("DATEDIFF(Day,'" + loginDate.ToString() + "',ManufactureOrderDetailDTO.PreFinishDate)<=" + dueDays.ToString());
            // Only details not yet fully stocked in, with a null stocked-in total read as 0, and
            // with no finish date recorded.
            conditions.Add(" isnull(TotalStockInQuantity,0)<Quantity");

            conditions.Add(" ManufactureOrderDetailDTO.finishDate is null");

            // The header must be in voucher state '189'.
            conditions.Add(" ManufactureOrder.VoucherState='189' ");

            // GetAuth receives the condition list before the join, so any condition it adds is
            // ANDed with the others.
            this.GetAuth(conditions, "ManufactureOrder");

            string whereOql = string.Join(" AND ", conditions.ToArray());          

            //查询方案中的where条件
            if (c.IsMessagePattern && c.SearchPlanInfoForMessage != null)
            {
                // In message mode the saved search plan is turned into a SQL where fragment and
                // ANDed in. A null or empty fragment is skipped.
                string where = (ServiceFactory.getService() as ISearchService).GetSearchPlanSQLWhere(c.SearchPlanInfoForMessage);
                if (!string.IsNullOrEmpty(where))
                {
                    whereOql = whereOql + " and " + where;
                }                
            }
            if (!isNullOrderByFields)
            {
                // A whitespace-only sort, or one with any character beyond word characters, dots,
                // whitespace and commas, falls back to the fixed order. Only a sort that passes
                // the check is pasted into the query text.
                if (orderByFields.Trim().Equals(string.Empty) || !IsSafeOrderByFields(orderByFields))
                {
                    whereOql += " order by PreFinishDate asc,ManufactureOrder.Code asc";
                }
                else
                {
                    whereOql = whereOql + " order by " + orderByFields;
                }
            }       
            return whereOql;
        }

        /// <summary>
        /// 排序属性只允许字段名、点、逗号和空白
        /// </summary>
        /// <param name="orderByFields">排序属性</param>
        /// <returns>是否可安全拼接</returns>
        private static bool IsSafeOrderByFields(string orderByFields)
        {
            // \w in .NET also matches Unicode letters and digits and the underscore. The * lets an
            // empty string pass, though callers catch that case first.
            return Regex.IsMatch(orderByFields, @"^[\w\.\s,]*$");
        }

        #endregion

        #endregion

        #region "材料超领预警"
        /// <summary>
        /// 材料超领预警
        /// </summary>
        /// <param name="c">前台运行时信息单元</param>
        /// <returns>返回材料超领预警数据</returns>
        private ForcastWarningResult ManageMaterialExceedWarning(ForcastWarningQuery c)
        {
            // The result starts empty. It is returned as is when the option is off, the count is
            // 0, or no rows are found.
            ForcastWarningResult result = new ForcastWarningResult();
            if (MPOption.GetProperty("MP", "MaterialExceedWarning").Value == "0")
            {
                return result;
            }
            UFTable data;
            // In count-only mode no rows are fetched. HasRecord and RecordCount are set only for a
            // positive count.
            if (c.OnlyGetRecordCount)
            {
                int count = this.WarningMaterialExceedOfCount(c);
                if (count > 0)
                {
                    result.HasRecord = true;
                    result.RecordCount = count;
                }
                return result;
            }
            // An empty selectFields selects the default projection, and the caller's OrderByFields
            // drives the sort.
            data = WarningMaterialExceed(string.Empty, c.OrderByFields, c);
            // A result without a DataTable is returned as having no records.
            if (data.DataTable == null)
            {
                return result;
            }
            if (data.Count > 0)
            {
                // BeginIndex and EndIndex are inclusive row positions in the full result. When the
                // data ends before EndIndex, copying stops at the last row. For example, 25 rows
                // with indexes 20 to 29 give rows 20 to 24, and 50 rows with indexes 0 to 9 give
                // 10 rows.
                int beginIndex = c.RecordEntity.BeginIndex;
                int endIndex = c.RecordEntity.EndIndex;
                int recordCount = data.Count;
                result.HasRecord = true;
                result.RecordData = data;
                UFTable topTable = new UFTable();
                // Clone copies only the schema, so ImportRow can add the selected rows to a table
                // with the same columns.
                topTable.DataTable = data.DataTable.Clone();
                if (recordCount <= endIndex)
                {
                    for (int i = beginIndex; i < recordCount; i++)
                    {
                        topTable.DataTable.ImportRow(data.DataTable.Rows[i]);
                    }
                }
                else
                {
                    for (int i = beginIndex; i <= endIndex; i++)
                    {
                        topTable.DataTable.ImportRow(data.DataTable.Rows[i]);
                    }
                }
                // The page replaces the full data set set a few lines up. TotalCount still reports
                // the full row count for paging.
                result.RecordData = topTable;
                result.RecordEntity = new BAP.Base.DataRecordEntity();
                result.RecordEntity.TotalCount = data.Count;
            }
            return result;
        }

        /// <summary>
        /// Counts material detail rows with the same where-builder as the table query, with no
        /// order-by and the same option switch.
        /// </summary>
        private int WarningMaterialExceedOfCount(ForcastWarningQuery c)
        {
            if (MPOption.GetProperty("MP", "MaterialExceedWarning").Value == "0")
            {
                return 0;
            }

            DateTime loginDate = BusinessContext.Current.UserInfo.LoginDate;
            string whereOql = WarningMaterialExceedWhereOql(string.Empty, loginDate, true, c);
            NewDTOPersister dtoPersister = new NewDTOPersister();
            return dtoPersister.GetCount(new ManufactureOrderMaterialDetailDTO(), whereOql);
        }

        /// <summary>
        /// Fetches the over-requisitioned material rows. The query runs from the material detail
        /// DTO, so header fields are reached through ManufactureOrderDetail.ManufactureOrder.
        /// </summary>
        private UFTable WarningMaterialExceed(string selectFields, string orderByFields, ForcastWarningQuery c)
        {
            if (MPOption.GetProperty("MP", "MaterialExceedWarning").Value == "0")
            {
                return new UFTable();
            }

            DateTime loginDate = BusinessContext.Current.UserInfo.LoginDate;

            bool isNullOrderByFields = false;
            if (string.IsNullOrEmpty(orderByFields))
            {
                isNullOrderByFields = true;
            }
            else
            {
                isNullOrderByFields = false;
            }

            string whereOql = WarningMaterialExceedWhereOql(orderByFields, loginDate, isNullOrderByFields, c);
            if (string.IsNullOrEmpty(selectFields))
            {
                // ExceedQuantity is requisitioned minus planned quantity. ExceedPercent is that
                // excess divided by the planned quantity: planned 10 and requisitioned 12 give 2
                // and 0.2.
                selectFields = @"ManufactureOrderDetail.ManufactureOrder.VoucherDate,
                                     ManufactureOrderDetail.ManufactureOrder.Code,
                                     ManufactureOrderDetail.ManufactureOrder.Department.Name,
                                     ManufactureOrderDetail.ManufactureOrder.Person.Name,
                                     ManufactureOrderDetail.ManufactureOrder.Memo,
                                     ManufactureOrderDetail.ManufactureOrder.MakerID,
                                     ManufactureOrderDetail.ManufactureOrder.AuditorID," + SCMUserDefineField.GetUserDefineFields("ManufactureOrder", "ManufactureOrderDTO", "ManufactureOrderDetail.ManufactureOrder", ".", UserDefineFieldsEnum.All, false, true) + @"ManufactureOrderDetail.Inventory.Code,
                                     ManufactureOrderDetail.Inventory.Name,
                                     ManufactureOrderDetail.Inventory.Specification,
                                     ManufactureOrderDetail.Inventory.InventoryDescript,
                                     ManufactureOrderDetail.freeItem0,
                                     ManufactureOrderDetail.freeItem1,
                                     ManufactureOrderDetail.freeItem2,
                                     ManufactureOrderDetail.freeItem3,
                                     ManufactureOrderDetail.freeItem4,
                                     ManufactureOrderDetail.freeItem5,
                                     ManufactureOrderDetail.freeItem6,
                                     ManufactureOrderDetail.freeItem7,
                                     ManufactureOrderDetail.freeItem8,
                                     ManufactureOrderDetail.freeItem9," + SCMUserDefineField.GetInventoryUserDefineFields("ManufactureOrderDetail.Inventory", ".", false, true) + @"ManufactureOrderMaterialDetailDTO.Inventory.Code,
                                     ManufactureOrderMaterialDetailDTO.Inventory.Name,
                                     ManufactureOrderMaterialDetailDTO.Inventory.Specification,
                                     ManufactureOrderMaterialDetailDTO.Inventory.InventoryDescript,
                                     ManufactureOrderMaterialDetailDTO.freeItem0,
                                     ManufactureOrderMaterialDetailDTO.freeItem1,
                                     ManufactureOrderMaterialDetailDTO.freeItem2,
                                     ManufactureOrderMaterialDetailDTO.freeItem3,
                                     ManufactureOrderMaterialDetailDTO.freeItem4,
                                     ManufactureOrderMaterialDetailDTO.freeItem5,
                                     ManufactureOrderMaterialDetailDTO.freeItem6,
                                     ManufactureOrderMaterialDetailDTO.freeItem7,
                                     ManufactureOrderMaterialDetailDTO.freeItem8,
                                     ManufactureOrderMaterialDetailDTO.freeItem9," + SCMUserDefineField.GetInventoryUserDefineFields("ManufactureOrderMaterialDetailDTO.Inventory", ".", false, true) + @"ManufactureOrderMaterialDetailDTO.Unit.Name,
                                     ManufactureOrderMaterialDetailDTO.Quantity,
                                     ManufactureOrderMaterialDetailDTO.TotalRequisitionedQuantity,
                                     ManufactureOrderMaterialDetailDTO.TotalRequisitionedQuantity - ManufactureOrderMaterialDetailDTO.Quantity as ExceedQuantity,
                                     (ManufactureOrderMaterialDetailDTO.TotalRequisitionedQuantity - ManufactureOrderMaterialDetailDTO.Quantity)/ManufactureOrderMaterialDetailDTO.Quantity as ExceedPercent," + SCMUserDefineField.GetUserDefineFields("ManufactureOrder", "ManufactureOrderMaterialDetailDTO", "ManufactureOrderMaterialDetailDTO", ".", UserDefineFieldsEnum.All, false, true) + @"ManufactureOrderMaterialDetailDTO.id ,
                                     ManufactureOrderDetail.ManufactureOrder.ID,";
            }

            NewDTOPersister dtoPersister = new NewDTOPersister();
            OqlCommand command = new OqlCommand(selectFields, whereOql, true, false);
            return dtoPersister.SearchTable(new ManufactureOrderMaterialDetailDTO(), command);
        }

        /// <summary>
        /// 加入材料超领预警where条件语句处理
        /// </summary>
        /// <param name="orderByFields">排序属性</param>
        /// <param name="loginDate">当前登录时间</param>
        /// <param name="isNullOrderByFields">是否默认排序</param>
        /// <param name="c">过滤条件</param>
        /// <returns>返回where条件语句</returns>
        private string WarningMaterialExceedWhereOql(string orderByFields, DateTime loginDate, bool isNullOrderByFields, ForcastWarningQuery c)
        {
            // The look-back bound in days, parsed the same way as the completion window, so a
            // non-numeric option value throws.
            double exceedDays = double.Parse(MPOption.GetProperty("MP", "MaterialExceedWarningBound").Value);
            // The requisitioned total, with null read as 0, must exceed the planned quantity.
            string warningCondition0 = " isnull(ManufactureOrderMaterialDetailDTO.TotalRequisitionedQuantity,0) > ManufactureOrderMaterialDetailDTO.Quantity";
            List<string> conditions = new List<string>();
            // Keeps orders whose voucher date is at most exceedDays before login. With a bound of
            // 30, an order dated 40 days ago is left out.
            conditions.Add("DATEDIFF(Day,ManufactureOrderDetail.ManufactureOrder.VoucherDate,'" + loginDate.ToString() + "')<=" + exceedDays.ToString());
            // Builds "yyyy-MM-dd 00:00:00" from the login date with two-digit month and day.
            // Orders dated after the start of the login day are left out.
            string compareDate = loginDate.Year.ToString()+"-"+ loginDate.Month.ToString("00")+"-"+loginDate.Day.ToString("00")+" 00:00:00";
            conditions.Add("ManufactureOrderDetail.ManufactureOrder.VoucherDate<='" +compareDate+"'");
            conditions.Add(warningCondition0);
            // Unlike the completion warning, two header states are accepted here, '189' and '231'.
            conditions.Add(" (ManufactureOrderDetail.ManufactureOrder.VoucherState='189' or ManufactureOrderDetail.ManufactureOrder.VoucherState='231')");
            this.GetAuth(conditions, "ManufactureOrderDetail.ManufactureOrder");

            string whereOql = string.Join(" AND ", conditions.ToArray());
           
            //查询方案中的where条件
            if (c.IsMessagePattern && c.SearchPlanInfoForMessage != null)
            {
                string where = (ServiceFactory.getService() as ISearchService).GetSearchPlanSQLWhere(c.SearchPlanInfoForMessage);
                if (!string.IsNullOrEmpty(where))
                {
                    //消息订阅查询中的投影属性为母表属性
                    where = where.Replace("ManufactureOrder.", "ManufactureOrderDetail.ManufactureOrder.");
                    // Plain text replacements, applied in list order to every occurrence, that add
                    // the detail path to these search-plan fields so they resolve from the
                    // material detail root.
                    string[] pattern = { "Project.IdClass", "Project.ID", "SourceVoucherType.Code", "Customer.Code", 
                            "ProcessState.Code", "Inventory.Code", "Inventory.InventoryClass.ID"};
                    foreach (string item in pattern)
                    {
                        where = where.Replace(item, "ManufactureOrderDetail." + item);
                    }
                    whereOql = whereOql + " and " + where;
                }
            }
     
            if (!isNullOrderByFields)
            {
                if (orderByFields.Trim().Equals(string.Empty) || !IsSafeOrderByFields(orderByFields))
                {
                    // Fallback order for an empty or rejected sort: voucher date, then order code,
                    // then product inventory code.
                    whereOql += " order by ManufactureOrderDetail.ManufactureOrder.VoucherDate asc,ManufactureOrder.Code asc,ManufactureOrderDetail.Inventory.Code asc";
                }
                else
                {
                    whereOql = whereOql + " order by " + orderByFields;
                }
            }       
            return whereOql;
        }

        #endregion
        #endregion
        /// <summary>
        /// Returns dto itself when no detail is MRP-sourced or has MipSourceIds. Otherwise it
        /// returns a new DTO whose marked details are replaced by one row per source relation of
        /// type "43" or "68". When isSetStatus is true, Status values are carried over from the
        /// original relations.
        /// </summary>
        private ManufactureOrderDTO CopyDTOFromRelation(ManufactureOrderDTO dto, bool isSetStatus = false)
	    {
	        bool hasMipSource = false;
            bool hasSourceType = false;
            bool hasMrp = false;
	        // The loop stops at the first detail with either mark, because one marked detail is
	        // enough to need the copy.
	        foreach (var dtl in dto.ManufactureOrderDetails)
	        {
	            if (dtl.IsFromMRP)
	            {
	                hasMrp = true;
	                break;
	            }
           if (!string.IsNullOrEmpty(dtl.MipSourceIds))
           {
               hasSourceType = true;
               break;
           }
	            
	        }

	        if (!hasSourceType && !hasMrp)
	            return dto;

	        // The result is built on CloneHead of dto, and details are appended to it below.
	        var copy = dto.CloneHead() as ManufactureOrderDTO;
	        foreach (var dtl in dto.ManufactureOrderDetails)
	        {
          // Unmarked details are added as the same objects, so dto and the copy share them.
          if (string.IsNullOrEmpty(dtl.MipSourceIds) && !dtl.IsFromMRP)
	            {
	                copy.ManufactureOrderDetails.Add(dtl);
	                continue;
	            }   
	            // A self-only clone with its navigation references cleared. It serves as the
	            // template for the relation rows and is never added to the copy itself.
	            var newdetail = dtl.CloneOnlySelf() as ManufactureOrderDetailDTO;
                newdetail.Inventory = null;
                newdetail.Unit = null;
                newdetail.Unit2 = null;
                newdetail.SubUnit = null;
                newdetail.BaseUnit = null;
                newdetail.Bom = null;
                newdetail.Routing = null;
                newdetail.Warehouse = null;

                // Clears navigation references on the clone's relations. With isSetStatus, each
                // relation also takes Status from the original relation whose ID matches when both
                // are compared as strings.
                foreach (var item in newdetail.ManufactureOrderSourceRelations)
                {
                    item.BaseUnit = null;
                    item.SourceVoucherType = null;
                    item.ManufactureOrderDetail = null;
                    item.Unit = null;
                    item.Unit2 = null;
                    item.SubUnit = null;
                    if (isSetStatus)
                    {
                        var r = dtl.ManufactureOrderSourceRelations.FirstOrDefault((relationItem)=>Convert.ToString(relationItem.ID).Equals(Convert.ToString(item.ID)));
                        if (r != null)
                            item.Status = r.Status;
                    }
                }

                // Only relations of type "43" or "68" produce rows. A marked detail with none of
                // these contributes no row to the copy.
                foreach (var relation in dtl.ManufactureOrderSourceRelations)
                {
                    if (Convert.ToString(relation.IdsourceVoucherType) == "43" ||
                        Convert.ToString(relation.IdsourceVoucherType) == "68")
                    {
                        // Each relation row starts from the template and then takes units,
                        // quantities and source keys from its relation. Its ID joins the detail
                        // ID, source type and source detail ID with no separator: detail 100, type
                        // 43 and source detail 7 give "100437".
                        var relationDetail = newdetail.CloneOnlySelf() as ManufactureOrderDetailDTO;
                        relationDetail.ID = dtl.ID.ToString() + Convert.ToString(relation.IdsourceVoucherType) + Convert.ToString(relation.SourceVoucherDetailId);
                        relationDetail.Idunit = relation.Idunit;
                        relationDetail.Unit = null;
                        relationDetail.Idunit2 = relation.Idunit2;
                        relationDetail.Unit2 = null;
                        relationDetail.Quantity = relation.Quantity;
                        relationDetail.UnitExchangeRate = relation.UnitExchangeRate;
                        relationDetail.Quantity2 = relation.Quantity2;
                        relationDetail.SourceVoucherDetailId = relation.SourceVoucherDetailId;
                        relationDetail.SourceVoucherType = relation.SourceVoucherType;
                        relationDetail.IdsourceVoucherType = relation.IdsourceVoucherType;
                        relationDetail.SourceVoucherId = relation.SourceVoucherId;
                        relationDetail.BaseQuantity = relation.BaseQuantity;
                        relationDetail.SubQuantity = relation.SubQuantity;

                        hasMipSource = true;
                        if (isSetStatus)
                            relationDetail.Status = relation.Status;

                        copy.ManufactureOrderDetails.Add(relationDetail);
                    }
                    
                }
                newdetail = null;

	        }
	        if (hasMipSource)
	        {
                // Runs only when at least one relation row was added. __NotClone is set to true
                // around SyncReferenceProperty and reset to false afterwards.
                copy.SetFieldValue("__NotClone", true);
                SyncReferenceHelper.SyncReferenceProperty(copy, null);
                copy.SetFieldValue("__NotClone", false);
	        }
	        return copy;
	    }

   
    } //end class ManufactureOrderBP
} //end namespace Ufida.T.MP.BP
